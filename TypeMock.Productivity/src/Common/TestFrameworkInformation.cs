/*
 * Describes MSTest, NUnit and xUnit by the assembly file a test project references and by the
 * attribute names that mark their test methods. TestFrameworkInformation holds one instance of
 * each in a fixed list and exposes the attribute names and assembly names of all three.
 */
using System.Collections.Generic;
using System.Linq;

namespace TypeMock.Productivity.Common
{
  public class XUnitInformation : ITestFrameworkInformation
  {
    public string ReferencedAssembly
    {
      // A bare file name with extension, not a path or full assembly name.
      get { return "xunit.dll"; }
    }

    public IEnumerable<string> TestAttributeNames
    {
      get { return testAttributeNames; }
    }

    /// <summary>
    /// Names are the short forms without the Attribute suffix.
    /// </summary>
    private readonly List<string> testAttributeNames = new List<string>
                                                           {
                                                             "Fact",
                                                             "Theory"
                                                           };
  }

  public class NUnitInformation : ITestFrameworkInformation
  {
    public string ReferencedAssembly
    {
      get { return "nunit.framework.dll";}
    }

    public IEnumerable<string> TestAttributeNames
    {
      get { return testAttributeNames; }
    }

    private readonly List<string> testAttributeNames = new List<string>
                                                    {
                                                      "Test",
                                                      "TestCase",
                                                      "RowTest"
                                                    };
  }

  public class MSTestInformation : ITestFrameworkInformation
  {
    public string ReferencedAssembly
    {
      get { return "Microsoft.VisualStudio.QualityTools.UnitTestFramework.dll";}
    }

    public IEnumerable<string> TestAttributeNames
    {
      get { return testAttributeNames; }
    }

    private readonly List<string> testAttributeNames = new List<string>
                                                    {
                                                      "TestMethod"
                                                    };
  }

  public static class TestFrameworkInformation
  {
    /// <summary>
    /// Lazily flattens all frameworks' names, e.g. 1 + 3 + 2 gives six attribute names, MSTest's
    /// first.
    /// </summary>
    public static IEnumerable<string> SupportedTestAttributeNames
    {
      get { 
        return testFrameworks.SelectMany(framework => framework.TestAttributeNames);
      }
    }

    /// <summary>
    /// Yields one assembly name per framework, in list order: MSTest, NUnit, then xUnit.
    /// </summary>
    public static IEnumerable<string> SupportedTestFrameworkAssemblyNames
    {
      get
      {
        return testFrameworks.Select(framework => framework.ReferencedAssembly);
      }
    }

    /// <summary>
    /// Static initializers run in text order, so these three must stay above testFrameworks or the
    /// list would hold nulls. These fields are public and writable, but reassigning one later does
    /// not change testFrameworks, which keeps the instances it captured.
    /// </summary>
    public static ITestFrameworkInformation MSTest = new MSTestInformation();
    public static ITestFrameworkInformation NUnit = new NUnitInformation();
    public static ITestFrameworkInformation xUnit = new XUnitInformation();
    static readonly List<ITestFrameworkInformation> testFrameworks = new List<ITestFrameworkInformation>{MSTest, NUnit,xUnit};
  }
}
