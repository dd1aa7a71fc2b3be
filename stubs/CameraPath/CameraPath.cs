// Stand-in for the Camera Path animation asset: a path of points with rotations, evaluated by percentage.
// Its XML holds the points in order, each with a position and an optional rotation (identity if absent), and
// the path's events, each a message sent to its target when the camera passes the event's percentage:
//   <CameraPath><Point position="x,y,z" rotation="x,y,z,w" /> ... <Event percent="1" name="Method" /></CameraPath>
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class CameraPath : MonoBehaviour
{
    public List<CameraPathEvent> eventList = new List<CameraPathEvent>();
    public CameraPathSpeedList speedList = new CameraPathSpeedList();
    public CameraPathFOVList fovList = new CameraPathFOVList();

    private readonly List<Vector3> m_Positions = new List<Vector3>();
    private readonly List<Quaternion> m_Rotations = new List<Quaternion>();

    // Reads the points of an XML file (or of XML text when the argument starts with '<').
    public void FromXML(string xml)
    {
        var doc = new XmlDocument();
        if (xml.TrimStart().StartsWith("<"))
            doc.LoadXml(xml);
        else
            doc.Load(xml);
        Clear();
        foreach (XmlElement point in doc.DocumentElement.GetElementsByTagName("Point"))
        {
            float[] p = ParseFloats(point.GetAttribute("position"), 3);
            float[] r = point.HasAttribute("rotation") ? ParseFloats(point.GetAttribute("rotation"), 4) : new[] { 0f, 0f, 0f, 1f };
            m_Positions.Add(new Vector3(p[0], p[1], p[2]));
            m_Rotations.Add(new Quaternion(r[0], r[1], r[2], r[3]));
        }
        foreach (XmlElement evt in doc.DocumentElement.GetElementsByTagName("Event"))
            eventList.Add(new CameraPathEvent { eventName = evt.GetAttribute("name"), percent = ParseFloats(evt.GetAttribute("percent"), 1)[0] });
    }

    public void Clear()
    {
        m_Positions.Clear();
        m_Rotations.Clear();
        eventList.Clear();
    }

    // The rotation at a percentage of the path (0..1): by point count when normalisation is ignored,
    // else by length along the path.
    public Quaternion GetPathRotation(float percentage, bool ignoreNormalisation)
    {
        int i;
        float f;
        if (!Segment(percentage, ignoreNormalisation, out i, out f))
            return m_Rotations.Count == 0 ? Quaternion.identity : m_Rotations[0];
        return Blend(m_Rotations[i - 1], m_Rotations[i], f);
    }

    // The position at a percentage of the path, in the path's own space, found as GetPathRotation finds it.
    public Vector3 GetPathPosition(float percentage, bool ignoreNormalisation)
    {
        int i;
        float f;
        if (!Segment(percentage, ignoreNormalisation, out i, out f))
            return m_Positions.Count == 0 ? Vector3.zero : m_Positions[0];
        return m_Positions[i - 1] + (m_Positions[i] - m_Positions[i - 1]) * f;
    }

    // The segment (points i-1 and i) holding a percentage, and the fraction along it; false for fewer than two points.
    private bool Segment(float percentage, bool ignoreNormalisation, out int index, out float fraction)
    {
        int count = m_Positions.Count;
        index = count - 1;
        fraction = 1f;
        if (count < 2)
            return false;
        float t = Mathf.Clamp01(percentage);
        float[] at = new float[count];
        for (int i = 1; i < count; i++)
            at[i] = at[i - 1] + (ignoreNormalisation ? 1f : Vector3.Distance(m_Positions[i - 1], m_Positions[i]));
        float target = t * at[count - 1];
        for (int i = 1; i < count; i++)
        {
            if (target <= at[i] || i == count - 1)
            {
                float span = at[i] - at[i - 1];
                index = i;
                fraction = span > 0f ? (target - at[i - 1]) / span : 1f;
                return true;
            }
        }
        return true;
    }

    // Normalised blend of two rotations along the shorter arc.
    private static Quaternion Blend(Quaternion a, Quaternion b, float t)
    {
        float sign = Quaternion.Dot(a, b) < 0f ? -1f : 1f;
        var q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
        float length = Mathf.Sqrt(Quaternion.Dot(q, q));
        return length > 0f ? new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length) : b;
    }

    private static float[] ParseFloats(string text, int count)
    {
        string[] parts = text.Split(',');
        float[] values = new float[count];
        for (int i = 0; i < count && i < parts.Length; i++)
            values[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
        return values;
    }
}
