/*
 * Declares a single operation that takes a TRM value as text and returns a string.
 */
namespace renrevan
{
    public interface IMoneda
    {
        string f_str_cambioTrm(string trm);
    }
}
