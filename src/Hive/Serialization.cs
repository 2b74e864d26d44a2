using System.IO;
using System.Xml;

/// <summary>
/// An object that saves itself to a binary stream and loads itself back in the same order.
/// </summary>
public interface IBinarySerializable
{
    void Serialize(BinaryWriter writer);

    void Deserialize(BinaryReader reader);
}

/// <summary>
/// An object that saves itself to XML and loads itself back.
/// </summary>
public interface IXmlSerializable
{
    void Serialize(XmlWriter writer);

    void Deserialize(XmlReader reader);
}

/// <summary>
/// Integer point, e.g. a board cell [x, y].
/// </summary>
public struct Point2
{
    public int x;
    public int y;

    public Point2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
