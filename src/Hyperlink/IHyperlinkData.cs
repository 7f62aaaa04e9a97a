namespace PriviZo.Hyperlink
{
    /// <summary>
    /// The data behind a hyperlink. The library's caller implements it and hands it in; two
    /// characters belong to the same link when their data are Equal.
    /// </summary>
    public interface IHyperlinkData
    {
    }
}
