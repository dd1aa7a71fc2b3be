using ICSharpCode.SharpZipLib.Zip;

namespace AutoBackup{
	/// <summary>
	/// One queued change to a backup zip, applied inside the zip's update.
	/// </summary>
	public interface IZipEntry
	{
		void Pack(ZipFile zip);
	}
}
