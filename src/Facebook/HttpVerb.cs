/*
 * Names three HTTP request methods with fixed integer values 0 to 2.
 */
namespace Facebook
{
    internal enum HttpVerb
    {
        GET = 0,
        POST = 1,
        DELETE = 2
    }
}
