// A plain stand-in for IIS's metabase, not Microsoft's System.DirectoryServices: only the members that InstallAction
// calls. A key is a folder under metabase/ beside the running program, named by the part of its path after "://";
// its class (the KeyType property, as in IIS) and its committed properties are files in that folder, a value a line.
// It has no methods: Invoke throws, as IIS does for a method name that it doesn't know.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.DirectoryServices
{
    public class DirectoryEntry
    {
        private readonly string path;
        internal readonly string Folder;

        public DirectoryEntry(string path)
        {
            this.path = path;
            Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "metabase", path.Substring(path.IndexOf("://") + 3));
            Properties = new PropertyCollection(Folder);
        }

        public string Name { get { return Path.GetFileName(Folder); } }

        public PropertyCollection Properties { get; private set; }

        public DirectoryEntries Children { get { return new DirectoryEntries(this); } }

        // A key with no class of its own is the site's root, which an installed IIS has from the start.
        public string SchemaClassName
        {
            get
            {
                PropertyValueCollection keyType = Properties["KeyType"];
                return keyType.Count > 0 ? (string)keyType[0] : "IIsWebVirtualDir";
            }
        }

        internal DirectoryEntry Child(string name)
        {
            return new DirectoryEntry(path + "/" + name);
        }

        public void CommitChanges()
        {
            Properties.Save();
        }

        public object Invoke(string methodName, params object[] args)
        {
            throw new MissingMethodException(SchemaClassName, methodName);
        }
    }

    public class DirectoryEntries : IEnumerable
    {
        private readonly DirectoryEntry parent;

        internal DirectoryEntries(DirectoryEntry parent)
        {
            this.parent = parent;
        }

        public IEnumerator GetEnumerator()
        {
            string[] keys = Directory.Exists(parent.Folder) ? Directory.GetDirectories(parent.Folder) : new string[0];
            return keys.Select(key => parent.Child(Path.GetFileName(key))).GetEnumerator();
        }

        // The new key is kept once its CommitChanges is called.
        public DirectoryEntry Add(string name, string schemaClassName)
        {
            DirectoryEntry entry = parent.Child(name);
            entry.Properties["KeyType"].Add(schemaClassName);
            return entry;
        }

        public void Remove(DirectoryEntry entry)
        {
            Directory.Delete(entry.Folder, true);
        }
    }

    public class PropertyCollection
    {
        private readonly string folder;
        private readonly Dictionary<string, PropertyValueCollection> read = new Dictionary<string, PropertyValueCollection>();

        internal PropertyCollection(string folder)
        {
            this.folder = folder;
        }

        public PropertyValueCollection this[string name]
        {
            get
            {
                PropertyValueCollection values;
                if (!read.TryGetValue(name, out values))
                {
                    string file = Path.Combine(folder, name);
                    values = new PropertyValueCollection();
                    if (File.Exists(file))
                    {
                        values.AddRange(File.ReadAllLines(file));
                    }
                    read[name] = values;
                }
                return values;
            }
        }

        internal void Save()
        {
            Directory.CreateDirectory(folder);
            foreach (KeyValuePair<string, PropertyValueCollection> property in read)
            {
                File.WriteAllLines(Path.Combine(folder, property.Key), property.Value.Cast<object>().Select(Convert.ToString));
            }
        }
    }

    public class PropertyValueCollection : ArrayList
    {
    }
}
