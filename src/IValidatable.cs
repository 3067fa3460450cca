namespace DorlaRia
{
    /// <summary>
    /// Marks a config class whose content can be checked by validation tools.
    /// </summary>
    public interface IValidatable
    {
    }
}
