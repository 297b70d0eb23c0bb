/*
 * Contract for turning a string into an encrypted string and back.
 */
namespace WelraVia
{
    public interface IEncrypter
    {
        string EncryptString(string message);

        string DecryptString(string message);
    }
}
