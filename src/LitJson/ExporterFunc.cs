/*
 * Delegates taking a value and a JsonWriter: one generic and public, one untyped and internal.
 */
namespace LitJson
{
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    delegate void ExporterFunc(object obj, JsonWriter writer);
}
