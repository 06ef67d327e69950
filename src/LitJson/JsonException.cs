using System;


namespace LitJson
{
    /// <summary>
    /// Thrown by JsonMapper.ToObject on malformed text; the message gives the line and column.
    /// </summary>
    public class JsonException : Exception
    {
        public JsonException (string message) : base (message)
        {
        }
    }
}
