/*
 * Passes the raw command-line arguments to a Generator and runs it once.
 */
namespace TortaliaSoftware.NUnitTestGenerator_Console
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            Generator generator = new Generator(args);
            generator.Generate();
        }
    }
}
