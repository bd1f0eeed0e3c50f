/*
 * Lets .NET Core test runs be profiled through an in-process data collector. The constructor reads
 * the assembly-qualified names of the coverage and performance collector types from an assembly
 * next to this module. TryRegisterRun accepts a run only when its strategy is a .NET Core one and
 * the name for the requested mode was found, and it remembers the mode. ProcessRunSettings later
 * rewrites that run's run settings XML through InProcDataCollectorXmlProcessor, so the matching
 * collector is loaded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using JetBrains.Common.UnitTesting.ControlKindProviders.RemoteApi.Measure;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Profiler.Windows.RemoteApi;
using JetBrains.ReSharper.UnitTestFramework.Launch;
using JetBrains.ReSharper.UnitTestFramework.Strategy;
using JetBrains.ReSharper.UnitTesting.MSTest.Provider.Execution;
using JetBrains.ReSharper.UnitTesting.MSTest.Provider.Execution.Wcf;
using Microsoft.VisualStudio.TestPlatform.ObjectModel;

#pragma warning disable 649

namespace JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.DotNetCoreTests
{
  [SolutionComponent]
  public class DotNetCoreTestControlKindProvider : IStrategyBasedControlKindProvider, ReSharper.UnitTestFramework.DotNetCore.DotNetVsTest.IRunSettingsPostProcessor
  {
    private readonly FileSystemPath myCodebase;
    /// <summary>
    /// Filled by TryRegisterRun; runs missing here have their run settings passed back unchanged.
    /// </summary>
    private readonly IDictionary<IUnitTestRun, ControlKindProviderMode> myRegisteredRuns = new ConcurrentDictionary<IUnitTestRun, ControlKindProviderMode>(ReferenceEqualityComparer<IUnitTestRun>.Default);
    private readonly string myCoverageDataCollectorAqn;
    private readonly string myPerformanceDataCollectorAqn;

    public DotNetCoreTestControlKindProvider(ILogger logger)
    {
      var moduleDir = GetType().Assembly.GetPath().Directory;
      myCodebase = moduleDir.Combine("JetBrains.Common.UnitTesting.InProcDataCollector.dll");
      // Any failure while reading the metadata is only logged. If the names were not assigned,
      // they stay null and TryRegisterRun declines both modes, leaving the run to lower-priority
      // providers.
      try
      {
        using (var loader = new Metadata.Reader.API.MetadataLoader())
        {
          var codebaseAssembly = loader.LoadFrom(myCodebase, _ => false);
          var coverageDataCollector = codebaseAssembly.GetTypeFromQualifiedName("JetBrains.Common.UnitTesting.InProcDataCollector.CoverageInProcDataCollector");
          var performanceDataCollector = codebaseAssembly.GetTypeFromQualifiedName("JetBrains.Common.UnitTesting.InProcDataCollector.PerformanceInProcDataCollector");
          myCoverageDataCollectorAqn = coverageDataCollector.AssemblyQualifiedName;
          myPerformanceDataCollectorAqn = performanceDataCollector.AssemblyQualifiedName;
        }
      }
      catch (Exception e)
      {
        logger.LogException(e);
      }
    }

    public string ProcessRunSettings(IUnitTestRun run, string runSettings)
    {
      ControlKindProviderMode mode;
      if (!myRegisteredRuns.TryGetValue(run, out mode))
        return runSettings;

      string aqn;
      switch (mode)
      {
        case ControlKindProviderMode.Coverage:
          aqn = myCoverageDataCollectorAqn;
          break;
        case ControlKindProviderMode.Performance:
          aqn = myPerformanceDataCollectorAqn;
          break;
        // TryRegisterRun stores only Coverage or Performance, so a registered run never reaches
        // this branch.
        default:
          throw new ArgumentOutOfRangeException();
      }

      return InProcDataCollectorXmlProcessor.AddDataCollector(runSettings, aqn, myCodebase);
    }

    public int Priority
    {
      // Highest of the shown providers, so a .NET Core run is offered here before the MSTest and
      // out-of-process providers see it.
      get { return 900; }
    }

    public Lazy<ControlKindSettings> TryRegisterRun(IUnitTestRun run, ControlKindProviderMode mode)
    {
      if (!(run.RunStrategy is ReSharper.UnitTestFramework.DotNetCore.IDotNetCoreTestRunStrategy))
        return null;
      switch (mode)
      {
        case ControlKindProviderMode.Coverage:
          if (string.IsNullOrEmpty(myCoverageDataCollectorAqn))
            return null;
          break;
        case ControlKindProviderMode.Performance:
          if (string.IsNullOrEmpty(myPerformanceDataCollectorAqn))
            return null;
          break;
        default:
          return null;
      }

      myRegisteredRuns.Add(run.Lifetime, run, mode);
      // The settings are fixed, so reading them through ControlKindProvider triggers no deferred
      // setup.
      return Lazy.Of(ControlKindSettings.ApiFirst);
    }
  }

  public static class InProcDataCollectorXmlProcessor
  {
    /// <summary>
    /// Starts from the given XML, or from a fresh document when the input is null, empty or
    /// whitespace. It appends one new collector element under
    /// RunSettings/InProcDataCollectionRunSettings/InProcDataCollectors and sets
    /// DisableParallelization to True (bool.ToString). Each call appends another element rather
    /// than reusing one, so applying it twice to the same text yields two collectors. From empty
    /// input, the result has a RunSettings root with one branch holding the collector and a
    /// RunConfiguration branch holding the flag.
    /// </summary>
    public static string AddDataCollector(string runSettings, string aqn, FileSystemPath codebase)
    {
      var document = new XmlDocument();
      if (!string.IsNullOrWhiteSpace(runSettings))
        document.LoadXml(runSettings);

      var collectors = GetOrCreateNode(document, document, @"RunSettings/InProcDataCollectionRunSettings/InProcDataCollectors");

      var dataCollector = document.CreateElement("InProcDataCollector");
      collectors.AppendChild(dataCollector);

      SetAttribute(document, dataCollector, "friendlyName", "JetBrainsProfiler");
      SetAttribute(document, dataCollector, "uri", "InProcDataCollector://JetBrains/JetBrainsProfiler/1.0");
      SetAttribute(document, dataCollector, "assemblyQualifiedName", aqn);
      SetAttribute(document, dataCollector, "codebase", codebase.FullPath);

      GetOrCreateNode(document, dataCollector, "Configuration");

      SetValue(document, document, true.ToString(), "RunSettings/RunConfiguration/DisableParallelization");

      return document.OuterXml;
    }

    private static void SetAttribute(XmlDocument document, XmlElement element, string attributeName, string attributeValue)
    {
      var attribute = document.CreateAttribute(attributeName);
      attribute.Value = attributeValue;
      element.Attributes.Append(attribute);
    }

    private static void SetValue(XmlDocument document, XmlNode startNode, string value, string path)
    {
      var node = GetOrCreateNode(document, startNode, path);
      node.InnerText = value;
    }

    /// <summary>
    /// Walks the slash-separated path one element at a time, using each trimmed segment as an XPath
    /// relative to the current node and taking the first match; any missing element is created and
    /// appended. For example, with path A//B on a node lacking A, the empty segment is dropped, A
    /// is created, then B is created under it, and B is returned. Starting from the document, the
    /// first segment can only match the existing root element, and a document holds just one root.
    /// </summary>
    private static XmlNode GetOrCreateNode(XmlDocument document, XmlNode node, string path)
    {
      var pathItems = path.Split(new[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
      foreach (var pathItem in pathItems.Select(s => s.Trim()))
      {
        var foundNode = node.SelectSingleNode(pathItem);
        if (foundNode == null)
        {
          foundNode = document.CreateElement(pathItem);
          node.AppendChild(foundNode);
        }
        node = foundNode;
      }

      return node;
    }
  }
}
