using System.Text;

/// <summary>
/// Strings handed to the native file wrapper.
/// </summary>
public static class AFileWrapper
{
    /// <summary>
    /// The string as NUL-terminated bytes in code page 936, which is served as UTF-8 the same way
    /// ANativeRuntime's converters serve it, so native code reads back the same text.
    /// </summary>
    public static byte[] StringToAnsi(string str)
    {
        byte[] bytes = new byte[Encoding.UTF8.GetByteCount(str) + 1];
        Encoding.UTF8.GetBytes(str, 0, str.Length, bytes, 0);
        return bytes;
    }
}
