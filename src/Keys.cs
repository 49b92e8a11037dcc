/// <summary>
/// Keeps a string as the password, its first 8 characters as the salt and its first 16 as the
/// vector.
/// </summary>
public class Keys
{
    public readonly string word;
    public readonly string salt;
    public readonly string vector;

    public Keys(string str)
    {
        word = str;
        salt = str.Substring(0, 8);
        // Adjust vector length to 128
        vector = str.Remove(16);
    }
}
