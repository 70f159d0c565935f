namespace TortaliaSoftware.NUnitTestGenerator_Library
{
    /// <summary>
    /// How the class name is cased in the test's class variable: calculator or Calculator.
    /// </summary>
    public enum Casing
    {
        Camel,
        Pascal
    }
}
