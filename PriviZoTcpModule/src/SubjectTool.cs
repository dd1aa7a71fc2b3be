using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text;

public class SubjectToolGroup
{
    public string GroupName;
    public int GroupID;
    public List<SubjectToolPackage> SubjectToolPckSet = new List<SubjectToolPackage>();

    public SubjectToolGroup(string groupName, int groupID,List<SubjectToolPackage> pckgs)
    {
        GroupID = groupID;
        GroupName = groupName;
        if(SubjectToolPckSet != null)
        {
            SubjectToolPckSet.Clear();
            SubjectToolPckSet.AddRange(pckgs);
        }
    }

    public byte[] Seriliaze()
    {   
        JObject jobject = new JObject();
        JArray Jarr = new JArray();
        JArray jarr = new JArray();
        JObject jobj = new JObject();
        JObject jitem = new JObject();
        if(SubjectToolPckSet!=null)
        {
            for (int i = 0; i < SubjectToolPckSet.Count; i++)
            {
                jitem = new JObject();
                jitem["toolID"] = SubjectToolPckSet[i].ToolID;
                jitem["visible"] = SubjectToolPckSet[i].bVisible;
               
                jarr.Add(jitem);
            }
        }

        jobj["items"] = jarr;
        jobj["groupID"] = GroupID;
        jobj["groupName"] = GroupName;

        Jarr.Add(jobj);

        jobject["group"] = Jarr;

        string content = JsonConvert.SerializeObject(jobject);

        return AddBytes(Encoding.UTF8.GetBytes(content),2,0);
    }

    public static byte[] AddBytes(byte[] srcData,int count ,byte b)
    {
        byte[] dstData = null;
        if (srcData == null || count <= 0)
        {
            return dstData;
        }
        dstData = new byte[srcData.Length+count];
        Array.Copy(srcData,dstData,srcData.Length);
        for(int i = srcData.Length;i < dstData.Length;i++)
        {
            dstData[i] = b;
        }
        return dstData;
    }

}

public class SubjectToolPackage
{
    public int ToolID;
    public bool bVisible;

    public SubjectToolPackage(int toolID,bool bvisible)
    {
        ToolID = toolID;
        bVisible = bvisible;
    }
}
