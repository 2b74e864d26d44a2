using System;
using System.IO;
using System.Collections.Generic;

namespace Hive
{
	/// <summary>
	/// DataTreeNode. Like json tree.
	/// </summary>
	public class DataTreeNode
	{
		/// <summary>
		/// Supported typed.
		/// </summary>
		protected enum DataTypes : byte
		{
			/// <summary>
			/// Values are written to disk as single bytes, so entries must only be added at the
			/// end; reordering changes saved files.
			/// </summary>
			Node,
			Boolean,
			Char,
			Byte,
			Int32,
			UInt32,
			Int64,
			UInt64,
			Float,
			String,
			/// <summary>
			/// Marks an entry whose object is null; it is written with no payload and dropped on
			/// load.
			/// </summary>
			Null,
		}

		/// <summary>
		/// Data entry.
		/// </summary>
		protected class DataEntry
		{
			/// <summary>
			/// Data type.
			/// </summary>
			public DataTypes DataType;

			/// <summary>
			/// Data object.
			/// </summary>
			public object DataObject;

			/// <summary>
			/// Initializes a new instance of the <see cref="DataEntry"/> class.
			/// </summary>
			/// <param name="dtype">Data type.</param>
			/// <param name="value">Data value.</param>
			public DataEntry(DataTypes dtype, object value)
			{
				this.DataType = dtype;
				this.DataObject = value;
			}
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Hive.DataTreeNode"/> class.
        /// </summary>
        public DataTreeNode ()
        {
        }

        /// <summary>
        /// Dictionary.
        /// </summary>
        protected Dictionary<string, DataEntry> _entries = new Dictionary<string, DataEntry>();

        #region Set value

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <returns><c>true</c>, if value was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="dtype">Dtype.</param>
        /// <param name="create">If set to <c>true</c> override allowed.</param>
        protected bool SetValue(string key, object value, DataTypes dtype, bool create)
        {
            DataEntry entry = null;
            // A missing key and a key mapped to null are both treated as absent.
            this._entries.TryGetValue(key, out entry);
            if (entry == null)
            {
                // With create false, a missing key is not added and false is returned.
                if (!create)
                    return false;
                entry = new DataEntry(dtype, value);
                this._entries.Add(key, entry);
                return true;
            }

            // With create true, a value of another type is replaced, type included; with create
            // false, a type change throws.
            if (entry.DataType != dtype && !create)
                throw new InvalidCastException(string.Format("Invalid cast form '{0}' to '{1}' for '{2}'. (Overwriting is disabled)", dtype, entry.DataType, key));
            entry.DataType = dtype;
            entry.DataObject = value;
            return true;
        }
        #endregion

        #region Get value

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="key">Key.</param>
        /// <param name="dtype">Dtype.</param>
        /// <param name="defaultValue">Default value.</param>
        protected T GetValue<T>(string key, DataTypes dtype, T defaultValue)
        {
            DataEntry entry = null;
            this._entries.TryGetValue(key, out entry);
            if (entry == null)
                return defaultValue;
            // Stored type must match exactly: an Int32 entry read as Int64 throws rather than
            // converting.
            if (entry.DataType != dtype)
                throw new InvalidCastException(string.Format("Invalid cast form '{0}' to '{1}' for '{2}'", entry.DataType, dtype, key));
            return (T)entry.DataObject;
        }
        #endregion


        /// <summary>
        /// Gets the node instance.
        /// </summary>
        /// <returns>The node instance by key.</returns>
        /// <param name="key">Key.</param>
        /// <param name="create">If set to <c>true</c> node creation allowed.</param>
        /// <param name="returnNullIfError"></param>
        protected DataTreeNode GetNodeInstance(string key, bool create, bool returnNullIfError)
        {
            DataEntry entry = null;
            this._entries.TryGetValue(key, out entry);

            // missing
            if (entry == null)
            {
                // Missing intermediate nodes are made only when create is true.
                if (create)
                {
                    DataTreeNode node = new DataTreeNode();
                    this._entries.Add(key, new DataEntry(DataTypes.Node, node));
                    return node;
                }
                else
                {
                    return null;
                }
            }

            // ok
            if (entry.DataType == DataTypes.Node)
            {
                return (DataTreeNode)entry.DataObject;
            }

            // overwr
            if (create)
            {
                // With create true, a non-node value in the path is replaced by an empty node and
                // its data is lost.
                DataTreeNode node = new DataTreeNode();
                entry.DataType = DataTypes.Node;
                entry.DataObject = node;
                return node;
            }

            // Don't overwrite, just return null
            if (returnNullIfError)
            {
                // Lenient mode for reads: logs and returns null so the caller falls back to its
                // default.
                UnityEngine.Debug.Log(string.Format("Invalid cast form '{0}' to '{1}' for '{2}'", entry.DataType, DataTypes.Node, key));
                return null;
            }

            // Throw exception (debug mostly)
            throw new InvalidCastException(string.Format("Invalid cast form '{0}' to '{1}' for '{2}'", entry.DataType, DataTypes.Node, key));
        }

        /// <summary>
        /// Gets the node instance.
        /// </summary>
        /// <returns>The node instance by path.</returns>
        /// <param name="keys">Keys (splitted path).</param>
        /// <param name="count">Count of used keys.</param>
        /// <param name="create">If set to <c>true</c> node creation allowed.</param>
        /// <param name="returnNullIfError"></param>
        protected DataTreeNode GetNodeInstance(string[] keys, int count, bool create, bool returnNullIfError)
        {
            DataTreeNode current = this;
            for (int i = 0; i < count; i++)
            {
                // Walks one key per level; the first missing or unusable step ends the walk with
                // null.
                current = current.GetNodeInstance(keys[i], create, returnNullIfError);
                if (current == null)
                    break;
            }
            return current;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <returns><c>true</c>, if value was set, <c>false</c> otherwise.</returns>
        /// <param name="path">Path.</param>
        /// <param name="value">Value.</param>
        /// <param name="dtype">Dtype.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        protected bool SetValueWithPath(string path, object value, DataTypes dtype, bool create)
        {
            // Both '.' and '/' separate levels; "audio/music.volume" walks audio, then music, and
            // sets volume.
            string[] keys = path.Split('.', '/');
            // The last key is the leaf name; all keys before it are nodes.
            int count = keys.Length - 1;
            // Writes throw on a path that crosses a non-node value, unless create is true, which
            // overwrites it.
            DataTreeNode current = this.GetNodeInstance(keys, count, create, false);
            if (current == null)
                return false;

            // A null current was already handled above, so the leaf goes into the node just
            // reached.
            return current.SetValue(keys[count], value, dtype, create);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="path">Path.</param>
        /// <param name="dtype">Dtype.</param>
        /// <param name="defaultValue">Default value.</param>
        protected T GetValueWithPath<T>(string path, DataTypes dtype, T defaultValue)
        {
            // Same path rules as SetValueWithPath, but read-only and lenient.
            string[] keys = path.Split('.', '/');
            int count = keys.Length - 1;
            // A missing node or a non-node in the path gives the default instead of throwing.
            DataTreeNode current = this.GetNodeInstance(keys, count, false, true);
            if (current == null)
                return defaultValue;

            return current.GetValue(keys[count], dtype, defaultValue);
        }

        /// <summary>
        /// Save tree node to data stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void SaveToStream(BinaryWriter stream)
        {
            // Layout per node: entry count, then for each entry a type byte, the key string, and
            // the payload.
            stream.Write(this._entries.Count);
            foreach (KeyValuePair<string, DataEntry> entry in this._entries)
            {
                DataTypes dtype = entry.Value.DataType;
                object data = entry.Value.DataObject;
                // A null object is saved as Null whatever type it was stored under.
                if (data == null)
                    dtype = DataTypes.Null;

                // The cast to byte relies on DataTypes having a byte base type.
                stream.Write((byte)dtype);
                stream.Write(entry.Key);
                switch (dtype)
                {
                    // Child nodes are written inline and recursively, with their own entry count.
                    case DataTypes.Node:
                        (data as DataTreeNode).SaveToStream(stream);
                        break;

                    case DataTypes.Boolean:
                        stream.Write((bool)entry.Value.DataObject);
                        break;

                    case DataTypes.Byte:
                        stream.Write((byte)entry.Value.DataObject);
                        break;

                    case DataTypes.Char:
                        stream.Write((char)entry.Value.DataObject);
                        break;

                    case DataTypes.Int32:
                        stream.Write((Int32)entry.Value.DataObject);
                        break;

                    case DataTypes.UInt32:
                        stream.Write((UInt32)entry.Value.DataObject);
                        break;

                    case DataTypes.Int64:
                        stream.Write((Int64)entry.Value.DataObject);
                        break;

                    case DataTypes.UInt64:
                        stream.Write((UInt64)entry.Value.DataObject);
                        break;

                    case DataTypes.Float:
                        stream.Write((float)entry.Value.DataObject);
                        break;

                    case DataTypes.String:
                        stream.Write((string)entry.Value.DataObject);
                        break;

                    // No payload; Null entries keep only their key.
                    case DataTypes.Null:
                        break;

                    default:
                        throw new NotSupportedException(string.Format("Type '{0}' is not supported", dtype));
                }
            }
        }

        /// <summary>
        /// Load tree node from data stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public bool LoadFromStream(BinaryReader stream)
        {
            // The count is trusted as read; the loop also stops early when the stream runs out.
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // -1 means the stream ended before the entry; unlike PeekChar, this works on
                // streams that can't seek too.
                int type = stream.BaseStream.ReadByte();
                if (type == -1)
                {
                    UnityEngine.Debug.LogError("Data corrupted");
                    return false;
                }

                string key = null;
                object value = null;

                // A type byte outside the enum reaches the default branch and throws.
                DataTypes dtype = (DataTypes)type;
                key = stream.ReadString();

                switch (dtype)
                {
                    case DataTypes.Node:
                        {
                            DataTreeNode node = new DataTreeNode();
                            // A failed child load aborts the whole load; entries already read stay
                            // in place.
                            if (!node.LoadFromStream(stream))
                                return false;
                            value = node;
                        }
                        break;

                    case DataTypes.Boolean:
                        value = stream.ReadBoolean();
                        break;

                    case DataTypes.Byte:
                        value = stream.ReadByte();
                        break;

                    case DataTypes.Char:
                        value = stream.ReadChar();
                        break;

                    case DataTypes.Int32:
                        value = stream.ReadInt32();
                        break;

                    case DataTypes.UInt32:
                        value = stream.ReadUInt32();
                        break;

                    case DataTypes.Int64:
                        value = stream.ReadInt64();
                        break;

                    case DataTypes.UInt64:
                        value = stream.ReadUInt64();
                        break;

                    case DataTypes.Float:
                        value = stream.ReadSingle();
                        break;

                    case DataTypes.String:
                        value = stream.ReadString();
                        break;

                    case DataTypes.Null:
                        break;

                    default:
                        throw new NotSupportedException(string.Format("Type '{0}' is not supported", dtype));
                }

                // Entries with an empty key or a Null value are read past but not kept.
                if (key != null && key != "" && value != null)
                {
                    // Assignment by indexer lets a later duplicate key replace an earlier one, and
                    // merges with existing entries.
                    this._entries[key] = new DataEntry(dtype, value);
                }
            }

            return true;
        }

        /// <summary>
        /// Removes the node or value.
        /// </summary>
        /// <returns><c>true</c>, if was removed, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        public bool Remove(string key)
        {
            // Removes one key from this node only; it does not split a path.
            return this._entries.Remove(key);
        }

        /// <summary>
        /// Gets a node instance by path. 
        /// </summary>
        /// <returns>>The node.</returns>
        /// <param name="path">Path.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        public DataTreeNode GetNode(string path, bool create = false)
        {
            string[] keys = path.Split('.', '/');
			
            // Unlike the value paths, every key here is a node name, so "a.b" returns node b.
            return this.GetNodeInstance(keys, keys.Length, create, false);
        }
        
         /// <summary>
        /// Sets a node instance by path. 
        /// </summary>
        /// <returns><c>true</c>, if node was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Path.</param>
        /// <param name="value">New node.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        public bool SetNode(string key, DataTreeNode value, bool create = true)
        {
            // The new node replaces the entry at the path; with create true, other types there are
            // overwritten.
            return this.SetValueWithPath(key, value, DataTypes.Node, create);
        }

        #region Typed

        /// <summary>
        /// Gets the boolean value.
        /// </summary>
        /// <returns>The boolean.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public bool GetBoolean(string key, bool defaultValue)
        {
            return this.GetValueWithPath<bool>(key, DataTypes.Boolean, defaultValue);
        }

        /// <summary>
        /// Sets the boolean value.
        /// </summary>
        /// <returns><c>true</c>, if boolean was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">V.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        public bool SetBoolean(string key, bool value, bool create = true)
        {
            return this.SetValueWithPath(key, value, DataTypes.Boolean, create);
        }

        /// <summary>
        /// Gets the byte v.
        /// </summary>
        /// <returns>The byte.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public byte GetByte(string key, byte defaultValue)
        {
            return this.GetValueWithPath<byte>(key, DataTypes.Byte, defaultValue);
        }

        /// <summary>
        /// Sets the byte.
        /// </summary>
        /// <returns><c>true</c>, if byte was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">V.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        public bool SetByte(string key, byte value, bool create = true)
        {
            return this.SetValueWithPath(key, value, DataTypes.Byte, create);
        }

        /// <summary>
        /// Gets the char value.
        /// </summary>
        /// <returns>The char value.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public char GetChar(string key, char defaultValue)
        {
            return this.GetValueWithPath<char>(key, DataTypes.Char, defaultValue);
        }

        /// <summary>
        /// Sets the char.
        /// </summary>
        /// <returns><c>true</c>, if char was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">V.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        public bool SetChar(string key, char value, bool create = true)
        {
            return this.SetValueWithPath(key, value, DataTypes.Char, create);
        }

        /// <summary>
        /// Gets the int32 value.
        /// </summary>
        /// <returns>The int32.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public Int32 GetInt32(string key, Int32 defaultValue)
        {
            return this.GetValueWithPath<Int32>(key, DataTypes.Int32, defaultValue);
        }

        /// <summary>
        /// Sets the int32.
        /// </summary>
        /// <returns><c>true</c>, if int32 was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">V.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        public bool SetInt32(string key, Int32 value, bool create = true)
        {
            return this.SetValueWithPath(key, value, DataTypes.Int32, create);
        }

        /// <summary>
        /// Gets the U int32.
        /// </summary>
        /// <returns>The U int32.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public UInt32 GetUInt32(string key, UInt32 defaultValue)
        {
            return this.GetValueWithPath<UInt32>(key, DataTypes.UInt32, defaultValue);
        }

        /// <summary>
        /// Sets the U int32.
        /// </summary>
        /// <returns><c>true</c>, if U int32 was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">V.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        public bool SetUInt32(string key, UInt32 value, bool create = true)
        {
            return this.SetValueWithPath(key, value, DataTypes.UInt32, create);
        }

        /// <summary>
        /// Gets the I nt64.
        /// </summary>
        /// <returns>The I nt64.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public Int64 GetInt64(string key, Int64 defaultValue)
        {
            return this.GetValueWithPath<Int64>(key, DataTypes.Int64, defaultValue);
        }

        /// <summary>
        /// Sets the int64.
        /// </summary>
        /// <returns><c>true</c>, if int64 was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">V.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        public bool SetInt64(string key, Int64 value, bool create = true)
        {
            return this.SetValueWithPath(key, value, DataTypes.Int64, create);
        }

        /// <summary>
        /// Gets the U int64.
        /// </summary>
        /// <returns>The U int64.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public UInt64 GetUInt64(string key, UInt64 defaultValue)
        {
            return this.GetValueWithPath<UInt64>(key, DataTypes.UInt64, defaultValue);
        }

        /// <summary>
        /// Sets the U int64.
        /// </summary>
        /// <returns><c>true</c>, if U int64 was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">V.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        public bool SetUInt64(string key, UInt64 value, bool create = true)
        {
            return this.SetValueWithPath(key, value, DataTypes.UInt64, create);
        }

        /// <summary>
        /// Gets the float value.
        /// </summary>
        /// <returns>The float.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public float GetFloat(string key, float defaultValue)
        {
            return this.GetValueWithPath<float>(key, DataTypes.Float, defaultValue);
        }

        /// <summary>
        /// Sets the float.
        /// </summary>
        /// <returns><c>true</c>, if float was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">V.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        public bool SetFloat(string key, float value, bool create = true)
        {
            return this.SetValueWithPath(key, value, DataTypes.Float, create);
        }

        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <returns>The string value.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public string GetString(string key, string defaultValue)
        {
            return this.GetValueWithPath<string>(key, DataTypes.String, defaultValue);
        }

        /// <summary>
        /// Sets the string.
        /// </summary>
        /// <returns><c>true</c>, if string was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">V.</param>
        /// <param name="create">If set to <c>true</c> create.</param>
        public bool SetString(string key, string value, bool create = true)
        {
            return this.SetValueWithPath(key, value, DataTypes.String, create);
        }
        #endregion
    }

    /// <summary>
    /// Data tree represents a tree-like recordset in binary format.
    /// Useful when you write (for example) big configs for game.
    /// Yes, this is a 185-th data storage format :D But, come on, all the others
    /// stores everything as streams or arrays or maps. And we need tree! For YOU!
    /// </summary>
	public class DataTree : DataTreeNode, IBinarySerializable
	{
        /// <summary>
        /// Adds a leading format version to the plain node layout.
        /// </summary>
        public DataTree()
        {
        }

        /// <summary>
        /// Serialize data tree with the specified writer.
        /// </summary>
        /// <param name="writer">Writer.</param>
        public void Serialize(BinaryWriter writer)
        {
            // version
            writer.Write(1);

            // save data
            this.SaveToStream(writer);
        }

        /// <summary>
        /// Deserialize data tree with the specified reader.
        /// </summary>
        /// <param name="reader">Reader.</param>
        public void Deserialize(BinaryReader reader)
        {
            // check version
            int version = reader.ReadInt32();
            // Data with a version below 1 is ignored and the tree stays unchanged; the load result
            // is not reported.
            if (version < 1)
            {
                // unsupported
                return;
            }

            // load data
            this.LoadFromStream(reader);
        }
	}
}
