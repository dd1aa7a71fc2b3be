using System.Collections.Generic;

namespace PriviZo.DynamicNumber
{
    public class DynamicNumberJson
    {
        public List<DynamicNumberItemJson> datas = new List<DynamicNumberItemJson>();
    }
}
