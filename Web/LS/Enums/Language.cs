namespace LS.Enums
{
    /// <summary>
    /// The language a user reads the site in, by its number in htblusers.languageid and
    /// htbltranslations.languageid. The site's own texts are English; other languages are the
    /// numbers that the translations use.
    /// </summary>
    public enum Language
    {
        English = 1
    }
}
