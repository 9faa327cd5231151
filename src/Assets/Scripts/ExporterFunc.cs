/*
 * Untyped callback that writes any object to a LitJson JsonWriter.
 */
using LitJson;
internal delegate void ExporterFunc(object obj, JsonWriter writer);
