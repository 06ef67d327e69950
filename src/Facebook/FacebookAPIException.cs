/*
 * Exception that carries an error type string beside its message; ToString puts that type in front
 * of the standard exception text.
 */
using System;

namespace Facebook
{
    public class FacebookAPIException : Exception
    {
        public FacebookAPIException(string type, string msg)
            : base(msg)
        {
            Type = type;
        }

        public FacebookAPIException()
        { }

        public string Type { get; set; }

        public override string ToString()
        {
            return Type + ": " + base.ToString();
        }
    }
}
