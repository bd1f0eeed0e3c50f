// Stand-in for the platform's metadata reader: hands on to System.Reflection.Metadata, reading an
// assembly's types without loading it.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using JetBrains.Util;

namespace JetBrains.Metadata.Reader.API
{
  public interface IMetadataTypeInfo
  {
    string AssemblyQualifiedName { get; }
  }

  public interface IMetadataAssembly
  {
    /// <summary>Null when the assembly defines no such type.</summary>
    IMetadataTypeInfo GetTypeFromQualifiedName(string qualifiedName);
  }

  public class MetadataLoader : IDisposable
  {
    /// <summary>Reads the whole file now; an unreadable one throws.</summary>
    public IMetadataAssembly LoadFrom(FileSystemPath path, Func<AssemblyName, bool> loadReferences)
    {
      using (var peReader = new PEReader(new MemoryStream(File.ReadAllBytes(path.FullPath))))
        return new MetadataAssembly(peReader.GetMetadataReader());
    }

    public void Dispose()
    {
    }

    private class MetadataAssembly : IMetadataAssembly
    {
      private readonly string myAssemblyName;
      private readonly string[] myTypeNames;

      public MetadataAssembly(MetadataReader reader)
      {
        // Named in full, as reflection names it, with a neutral culture and a null key token.
        var name = reader.GetAssemblyDefinition().GetAssemblyName();
        name.CultureInfo = name.CultureInfo ?? CultureInfo.InvariantCulture;
        if (name.GetPublicKeyToken() == null) name.SetPublicKeyToken(new byte[0]);
        myAssemblyName = name.FullName;
        myTypeNames = new string[reader.TypeDefinitions.Count];
        var i = 0;
        foreach (var handle in reader.TypeDefinitions)
        {
          var type = reader.GetTypeDefinition(handle);
          var ns = reader.GetString(type.Namespace);
          myTypeNames[i++] = ns.Length == 0 ? reader.GetString(type.Name) : ns + "." + reader.GetString(type.Name);
        }
      }

      public IMetadataTypeInfo GetTypeFromQualifiedName(string qualifiedName)
      {
        return Array.IndexOf(myTypeNames, qualifiedName) < 0 ? null : new MetadataTypeInfo(qualifiedName + ", " + myAssemblyName);
      }
    }

    private class MetadataTypeInfo : IMetadataTypeInfo
    {
      public MetadataTypeInfo(string assemblyQualifiedName)
      {
        AssemblyQualifiedName = assemblyQualifiedName;
      }

      public string AssemblyQualifiedName { get; private set; }
    }
  }
}
