/*
 * Template whose $...$ markers are filled in to produce an NUnit fixture with stub tests that
 * report Inconclusive.
 */
using NUnit.Framework;

namespace $Namespace$
{
    [TestFixture]
    public class $TestClassName$
    {
        private $ClassName$ $ClassVariable$;

        $BeginTest$
        [Test]
        public void $TestMethodName$Test()
        {
            Assert.Inconclusive("$ClassName$.$MethodName$ is not tested yet.");
        }

        $EndTest$
    }
}
