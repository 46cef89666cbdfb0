/*
 * Keeps key/value pairs twice: in a Hashtable for key lookup and in an ArrayList of
 * DictionaryEntry values that records their order. Each method of OrderedDictionary that changes
 * contents updates the table first and the list second, so a key the table rejects never reaches
 * the list. The enumerators walk the same ArrayList object the dictionary holds, with a cursor
 * that starts before the first item, so they yield entries in list order. ConfigFile sits beside
 * them as a bag of public fields with no behaviour of its own.
 */
#pragma warning disable 1591


namespace HardwareInfo
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    internal sealed partial class BinaryCodec
    {
        internal sealed partial class OrderedDictionary : IDictionary
        {
            public void Add(object key, object value)
            {
                // Hashtable.Add throws for a duplicate or null key, and because it runs before
                // ListAdd the ordered list never gains an entry the table refused.
                TableAdd(lookup, key, value);
                ListAdd(entries, new DictionaryEntry(key, value));
            }

            public void Clear()
            {
                TableClear(lookup);
                ListClear(entries);
            }

            public bool Contains(object key)
            {
                return TableContains(lookup, key);
            }

            /// <summary>
            /// Both CopyTo overloads copy from the Hashtable, so the array receives DictionaryEntry
            /// items in hash order, not the list order the enumerators give.
            /// </summary>
            public void CopyTo(Array array, int index)
            {
                TableCopyTo(lookup, array, index);
            }

            public void CopyTo(DictionaryEntry[] array, int index)
            {
                TableCopyTo(lookup, array, index);
            }

            public void Insert(int index, object key, object value)
            {
                // An index equal to Count is accepted and appends at the end: with Count at 3,
                // Insert(3, k, v) adds a fourth entry, while Insert(4, k, v) throws here.
                if (index > Count)
                {
                    // The text is fetched by numeric id through GetResourceString and handed to
                    // the ArgumentOutOfRangeException constructor that takes a parameter name.
                    throw new ArgumentOutOfRangeException((string)GetResourceString(3416));
                }

                // The table is updated before the list, so a duplicate key throws before the list
                // is touched.
                TableAdd(lookup, key, value);
                ListInsert(entries, index, new DictionaryEntry(key, value));
            }

            public void Remove(object key)
            {
                // Hashtable.Remove does nothing for an absent key, and IndexOfKey then returns -1,
                // so removing a missing key leaves both collections unchanged.
                TableRemove(lookup, key);
                // The list position is found by a linear scan, so Remove costs time in proportion
                // to the number of entries.
                int index = IndexOfKey(key);
                if (index >= 0)
                {
                    ListRemoveAt(entries, index);
                }
            }

            public void RemoveAt(int index)
            {
                if (index >= Count)
                {
                    throw new ArgumentOutOfRangeException((string)GetResourceString(3416));
                }

                // The key is read from the list before RemoveAt, because after removal that index
                // holds the next entry or is past the end.
                TableRemove(lookup, ((DictionaryEntry)entries[index]).Key);
                ListRemoveAt(entries, index);
            }

            /// <summary>
            /// All three enumerator factories wrap the live list rather than a snapshot, so entries
            /// added or removed during enumeration change what the cursor sees.
            /// </summary>
            public IEnumerator CreateEnumerator()
            {
                return new OrderedDictionaryEnumerator(entries);
            }

            IDictionaryEnumerator IDictionary.GetEnumerator()
            {
                return new OrderedDictionaryEnumerator(entries);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return new OrderedDictionaryEnumerator(entries);
            }

            /// <summary>
            /// Returns the first index whose stored key is Equals to the given key, or -1 if none
            /// matches; stored keys cannot be null because every key first passes Hashtable.Add.
            /// </summary>
            private int IndexOfKey(object key)
            {
                for (int index = 0; index < ListCount(entries); index++)
                {
                    DictionaryEntry entry = (DictionaryEntry)GetListEntry(entries, index);
                    if (entry.Key.Equals(key))
                    {
                        return index;
                    }
                }

                return -1;
            }

            #region [.ctor]

            public OrderedDictionary()
            {
                // Runtime setup runs before the collections are created, and InitializeInstance is
                // called only once both lookup and entries exist.
                RuntimeSetup.Initializer.Initialize();
                lookup = new Hashtable();
                entries = new ArrayList();
                InitializeInstance(this);
            }

            #endregion // [.ctor]

            #region static

            [MethodImpl(MethodImplOptions.NoInlining)]
            static OrderedDictionary()
            {
                // Runs the module's static type initialisation once, before the first instance or
                // static member of this class is used.
                ModuleSetup.TypeInit.RunStaticInit();
            }

            /// <summary>
            /// Each static helper here casts its object argument to ArrayList or Hashtable and
            /// forwards one call, so passing the wrong collection type throws InvalidCastException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetListEntry(object list, int index)
            {
                return ((ArrayList)list)[index];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetListEntry(object list, int index,
                object value)
            {
                ((ArrayList)list)[index] = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetTableEntry(object table, object key,
                object value)
            {
                ((Hashtable)table)[key] = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool TableContains(object table, object key)
            {
                return ((Hashtable)table).Contains(key);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int ListCount(object list)
            {
                return ((ArrayList)list).Count;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int ListAdd(object list, object value)
            {
                return ((ArrayList)list).Add(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void TableAdd(object table, object key,
                object value)
            {
                ((Hashtable)table).Add(key, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void TableClear(object table)
            {
                ((Hashtable)table).Clear();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ListClear(object list)
            {
                ((ArrayList)list).Clear();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void TableCopyTo(object table, object array,
                int index)
            {
                ((Hashtable)table).CopyTo((Array)array, index);
            }

            /// <summary>
            /// Looks up a text by integer id through StringSource.ResourceLookup and returns it
            /// untyped; callers cast the result to string.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetResourceString(int id)
            {
                return StringSource.ResourceLookup.Lookup(id);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ListInsert(object list, int index,
                object value)
            {
                ((ArrayList)list).Insert(index, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void TableRemove(object table, object key)
            {
                ((Hashtable)table).Remove(key);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ListRemoveAt(object list, int index)
            {
                ((ArrayList)list).RemoveAt(index);
            }

            #endregion // static
        }

        internal sealed partial class OrderedDictionaryEnumerator : IDictionaryEnumerator
        {
            /// <summary>
            /// Index of the current entry in the list; -1 means before the first entry, and a value
            /// at or beyond the list count means past the end.
            /// </summary>
            private int position;
            /// <summary>
            /// The same ArrayList object the dictionary owns, not a copy.
            /// </summary>
            private ArrayList entries;

            #region IDictionaryEnumerator Members

            object IEnumerator.Current
            {
                get
                {
                    // Current throws InvalidOperationException before the first MoveNext and after
                    // MoveNext has returned false, since position is then out of range.
                    if (position < 0 ||
                        position >= GetListCount(entries))
                        throw new InvalidOperationException();
                    return GetListItem(entries, position);
                }
            }

            /// <summary>
            /// Entry, Key and Value all go through CurrentEntry, so they share its bounds check and
            /// throw in the same states as Current.
            /// </summary>
            public DictionaryEntry Entry
            {
                get { return CurrentEntry(); }
            }

            public object Key
            {
                get { return Entry.Key; }
            }

            public object Value
            {
                get { return Entry.Value; }
            }

            public bool MoveNext()
            {
                // With two entries, successive calls move position to 0 and 1 and return true,
                // then to 2 and return false; further calls keep increasing position and keep
                // returning false.
                position++;
                if (position >= GetListCount(entries))
                    return false;
                else
                    return true;
            }

            public void Reset()
            {
                // Returns the cursor to before the first entry, so the next MoveNext lands on
                // index 0.
                position = -1;
            }

            #endregion

            #region [.ctor]

            internal OrderedDictionaryEnumerator(ArrayList list)
            {
                RunStartup();
                // Position is set to -1 before InitializeInstance runs, and the list reference is
                // stored afterwards.
                position = -1;
                InitializeInstance(this);
                entries = list;
            }

            #endregion // [.ctor]

            [SpecialName]
            public DictionaryEntry CurrentEntry()
            {
                if (position < 0 ||
                    position >= GetListCount(entries))
                    throw new InvalidOperationException();
                // The dictionary stores only DictionaryEntry values through ListAdd and
                // ListInsert, so for lists it supplies this cast holds.
                return (DictionaryEntry)entries[position];
            }

            #region static

            [MethodImpl(MethodImplOptions.NoInlining)]
            static OrderedDictionaryEnumerator()
            {
                InitializeStartup();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RunStartup()
            {
                RuntimeSetup.Initializer.Initialize();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetListCount(object list)
            {
                return ((ArrayList)list).Count;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetListItem(object list, int index)
            {
                return ((ArrayList)list)[index];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeStartup()
            {
                ModuleSetup.TypeInit.RunStaticInit();
            }

            #endregion
        }

        internal sealed partial class ConfigFile
        {
            /// <summary>
            /// The fields carry no initializers, so unless set elsewhere they start at their type
            /// defaults: false, 0, null, DateTime.MinValue and Color.Empty.
            /// </summary>
            public bool AllowResize;
            public bool IsEnabled;
            public bool ShowStatusBar;
            public bool IsLoaded;
            public bool AutoSave;
            public string Prefix;
            public string Separator;
            public string Body;
            public string Locale;
            public bool IsVisible;
            public string Referrer;
            public bool UseBold;
            public bool UseItalic;
            public bool UseUnderline;
            public bool IsSecure;
            public bool WordWrap;
            public bool IsCached;
            public bool ReadOnly;
            public bool IsCompressed;
            public bool Visible;
            public bool Enabled;
            public bool Selected;
            public bool Expanded;
            public bool Checked;
            public bool Pinned;
            public bool Favorite;
            public bool IsPersistent;
            public bool IsExpired;
            public bool Deleted;
            public bool Dirty;
            public bool Queued;
            public bool Paused;
            public bool Muted;
            public bool IsRetry;
            public bool Animated;
            public int RetryCount;
            public bool Verbose;
            public bool IsDirty;
            public string Header;
            public string Subtitle;
            public string Culture;
            public bool UseProxy;
            public bool ProxyBypassLocal;
            public bool UseSsl;
            public bool IgnoreCertErrors;
            public bool KeepAlive;
            public bool IsReady;
            public bool IsActive;
            public bool IsBound;
            /// <summary>
            /// Internal, unlike most fields here, so only code in this assembly can read or set it.
            /// </summary>
            internal BinaryCodec.AsymmetricKeyHolder Cache;
            public string Query;
            public string Path;
            public string Host;
            public string Footer2;
            public string Fragment;
            public string Footer;
            public string Origin;
            public string Charset;
            public bool IsEncoded;
            public bool IsMarked;
            public bool ShowBorders;
            public bool IsOpen;
            public bool IsHeld;
            public bool IsAligned;
            public bool ShowLegend;
            /// <summary>
            /// A default DateTime, not the current time, until assigned.
            /// </summary>
            public DateTime CreatedAt;
            public string Signature;
            public bool Confirmed;
            public bool AllowOffline;
            public bool IsSigned;
            public bool AllowExport;
            public bool AllowPrint;
            public bool Rounded;
            public bool Shadowed;
            public int MaxAttempts;
            public int Offset;
            public bool Centered;
            public LicenseLimits.ExportContext Alignment;
            public int Length;
            public int Limit;
            public int Depth;
            public int Height;
            public bool IsRequired;
            public string Caption;
            public string Summary;
            public bool IsReadOnly2;
            public bool IsHidden;
            public bool IsFlagged;
            public string Hint;
            public string ServerUrl;
            public string ClientId;
            public string Realm;
            public string Message2;
            public string Tint;
            /// <summary>
            /// Color is a struct, so Foreground and Background hold Color.Empty rather than null
            /// until set.
            /// </summary>
            public Color Foreground;
            public Color Background;
            public bool IsEvaluation;
            public bool IsHashed;
            /// <summary>
            /// Null until assigned; any reader has to check for null before using the bytes.
            /// </summary>
            public byte[] IconData;
            public bool AllowNetwork;
            public bool ConfirmExit;
            public BinaryCodec.DataReader Options;
            public string CustomerName;
            public bool AutoUpdate;
            public DateTime ExpiresAt;
            public bool IsLocked;
            public LicenseLimits.ExportContext Kind;
            public int Revision;
            /// <summary>
            /// Starts as null, so entries cannot be added until a Hashtable is assigned.
            /// </summary>
            public Hashtable Attributes;
            public bool Loaded;
            /// <summary>
            /// Internal byte array, null until assigned.
            /// </summary>
            internal byte[] Iv;
        }
    }
}
