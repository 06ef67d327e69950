namespace LitJson
{
    /// <summary>
    /// Named by the ExporterFunc delegates only; nothing writes JSON.
    /// </summary>
    public class JsonWriter
    {
    }
}
