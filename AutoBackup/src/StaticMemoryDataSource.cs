using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace AutoBackup{
	/// <summary>
	/// Bytes held in memory as the content of a zip entry; each read gets a fresh stream over them.
	/// </summary>
	public class StaticMemoryDataSource : IStaticDataSource
	{
		private byte[] data;

		public StaticMemoryDataSource(byte[] data){
			this.data = data;
		}

		public Stream GetSource(){
			return new MemoryStream(data, false);
		}
	}
}
