/*
 * Keeps the named key entries and numbered comment lines of one section in an ordered table, a
 * collection of sections keyed by section name, and the settings of a markup text writer.
 * InfoSection's public methods look up, add, update and remove MarkupAttribute entries by name,
 * mostly through small static helpers that cast the object-typed table or entry before calling it.
 * Key entries carry a value and a comment, while numbered comment entries get generated names from
 * a looked-up prefix and a running counter. ElementCollection wraps its own table of InfoSection
 * objects and exposes it through ICollection. MarkupTextWriter holds indentation, quoting, comment
 * and separator settings, and rebuilds a buffer of indent spaces whenever Indent is set.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace HardwareInfo
{
	internal sealed partial class BinaryCodec
	{
		internal sealed partial class InfoSection
		{
			/// <summary>
			/// Counts every stored entry, numbered comment lines included.
			/// </summary>
			public int EntryCount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return entries.Count;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetValue(string name)
			{
				// Stays null when the name is absent, so callers cannot tell a missing name from
				// an entry whose value is null.
				string value = null;
				if (ContainsEntry(name))
				{
					MarkupAttribute entry = (MarkupAttribute)GetEntryByKey(entries, name);
					value = (string)GetEntryValue(entry);
				}
				return value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MarkupAttribute GetEntry(int index)
			{
				// Looks up by position in the table rather than by name, so the result may be a
				// numbered comment entry as well as a key entry.
				return (MarkupAttribute)GetEntryAt(entries, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string[] GetEntryNames()
			{
				ArrayList names = new ArrayList();
				MarkupAttribute entry = null;
				for (int index = 0; index < GetCount(entries); index++)
				{
					entry = (MarkupAttribute)GetEntryAt(entries, index);
					// Only Key entries are named, so the result can be shorter than EntryCount
					// when numbered comment lines are present.
					if (GetEntryKind(entry) == NodeKind.Key)
					{
						names.Add(GetEntryName(entry));
					}
				}
				string[] result = new string[names.Count];
				names.CopyTo(result, 0);
				return result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool ContainsEntry(string name)
			{
				// An entry counts as present when the table's indexer returns a non-null object
				// for the name; every add path in this class stores a newly built MarkupAttribute.
				return entries[name] != null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetEntry(string name, string value, string comment)
			{
				MarkupAttribute entry = null;
				if (!ContainsEntry(name))
				{
					// A new name gets a key entry holding both the given value and the given
					// comment.
					entry = new MarkupAttribute(name, value, NodeKind.Key, comment);
					AddToTable(entries, name, entry);
				}
				else
				{
					entry = (MarkupAttribute)GetEntryByKey(entries, name);
					// For an existing name, both the value and the comment are replaced by the
					// arguments, so a null comment argument is passed on to SetComment as well.
					SetEntryValue(entry, value);
					SetEntryComment(entry, comment);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddOrUpdateEntry(string name, string value)
			{
				MarkupAttribute entry = null;
				if (!ContainsEntry(name))
				{
					entry = new MarkupAttribute(name, value, NodeKind.Key, null);
					AddToTable(entries, name, entry);
				}
				else
				{
					entry = (MarkupAttribute)GetEntryByKey(entries, name);
					SetEntryValue(entry, value);
					// Writes the entry's own comment back so that only the value changes, whereas
					// a newly added entry starts with a null comment.
					SetEntryComment(entry, entry.GetComment());
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddIndexedEntry(string comment)
			{
				// The name is a looked-up prefix followed by the decimal text of nextIndex; for
				// example, with nextIndex at 2 the name ends in "2" and the counter then becomes
				// 3.
				string name = (string)ConcatObjects(ToStringObject(3152), nextIndex);
				// Numbered lines carry no value and use NodeKind.Comment, so GetEntryNames skips them
				// and GetValue returns null for them.
				MarkupAttribute entry = new MarkupAttribute(name, null, NodeKind.Comment, comment);
				AddToTable(entries, name, entry);
				// The counter rises only after the add, and RemoveEntry never lowers it, so the
				// number of a removed line is not handed out again.
				nextIndex++;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddEntry()
			{
				// Equivalent to a numbered line with no comment text.
				AddIndexedEntry(null);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void RemoveEntry(string name)
			{
				// A missing name is ignored instead of being passed to the table.
				if (ContainsEntry(name))
				{
					RemoveFromTable(entries, name);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			static InfoSection()
			{
				// Runs module setup once, before the type is first used.
				ModuleSetup.TypeInit.RunStaticInit();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void Initialize()
			{
				// Forwards to the same runtime initializer that ElementCollection's constructor
				// calls through RunStartup.
				RuntimeSetup.Initializer.Initialize();
			}

			/// <summary>
			/// The helpers from here on take object parameters and cast them to OrderedDictionary
			/// or MarkupAttribute, so an argument of any other type throws InvalidCastException.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetEntryByKey(object table, object key)
			{
				return ((OrderedDictionary)table)[key];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetEntryValue(object entry)
			{
				return ((MarkupAttribute)entry).GetValue();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetEntryAt(object table, int index)
			{
				return ((OrderedDictionary)table).GetValueAt(index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static NodeKind GetEntryKind(object entry)
			{
				return ((MarkupAttribute)entry).GetKind();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetEntryName(object entry)
			{
				return ((MarkupAttribute)entry).Name;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetCount(object table)
			{
				return ((OrderedDictionary)table).Count;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetEntryValue(object entry, object value)
			{
				((MarkupAttribute)entry).SetValue((string)value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetEntryComment(object entry, object comment)
			{
				((MarkupAttribute)entry).SetComment((string)comment);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void AddToTable(object table, object key, object value)
			{
				((OrderedDictionary)table).Add(key, value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ToStringObject(int id)
			{
				// Returns the text stored under a numeric id; AddIndexedEntry uses it for the name
				// prefix.
				return StringSource.ResourceLookup.Lookup(id);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatObjects(object first, object second)
			{
				// string.Concat(object, object) formats a boxed int with ToString and treats a
				// null argument as empty.
				return string.Concat(first, second);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RemoveFromTable(object table, object key)
			{
				((OrderedDictionary)table).Remove(key);
			}
		}

		internal partial class ElementCollection : ICollection, IEnumerable
		{
			/// <summary>
			/// Maps each section's Name to its InfoSection and is filled only through AddSection.
			/// </summary>
			private OrderedDictionary sections;

			public InfoSection this[int index]
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// Looks up by position, unlike the string indexer, which looks up by section
					// name.
					return (InfoSection)GetItemAt(sections, index);
				}
			}

			public InfoSection this[string name]
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return (InfoSection)sections[name];
				}
			}

			public int Count
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return GetCount(sections);
				}
			}

			public object SyncRoot
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sections.SyncRoot;
				}
			}

			public bool IsSynchronized
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return GetIsSynchronized(sections);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddSection(InfoSection section)
			{
				if (sections.Contains(section))
				{
					// Throws when the table's Contains reports the section object; otherwise the
					// section is stored under its Name.
					throw new ArgumentException((string)GetResourceString(3172));
				}
				sections.Add(GetSectionName(section), section);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Remove(string name)
			{
				RemoveKey(sections, name);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CopyTo(Array array, int index)
			{
				// CopyTo and CopyToSections both copy through the table's CopyTo, and the latter
				// differs only in taking a typed array and calling through ICollection.
				CopyEntries(sections, array, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CopyToSections(InfoSection[] array, int index)
			{
				CopyArrayTo(sections, array, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IEnumerator GetEnumerator()
			{
				return (IEnumerator)GetSectionEnumerator(sections);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ElementCollection()
			{
				// Runtime setup runs first, and the table is created before InitializeInstance
				// receives this object, so the table already exists during that call.
				RunStartup();
				sections = new OrderedDictionary();
				InitializeInstance(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			static ElementCollection()
			{
				InitializeStatics();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetItemAt(object table, int index)
			{
				return ((OrderedDictionary)table).GetValueAt(index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetCount(object table)
			{
				return ((OrderedDictionary)table).Count;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool GetIsSynchronized(object table)
			{
				return ((OrderedDictionary)table).IsSynchronized;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetResourceString(int id)
			{
				return StringSource.ResourceLookup.Lookup(id);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetSectionName(object section)
			{
				return ((InfoSection)section).Name;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RemoveKey(object table, object key)
			{
				((OrderedDictionary)table).Remove(key);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CopyEntries(object table, object array, int index)
			{
				((OrderedDictionary)table).CopyTo((Array)array, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CopyArrayTo(object collection, object array, int index)
			{
				((ICollection)collection).CopyTo((Array)array, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetSectionEnumerator(object table)
			{
				return ((OrderedDictionary)table).CreateEnumerator();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RunStartup()
			{
				RuntimeSetup.Initializer.Initialize();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void InitializeStatics()
			{
				ModuleSetup.TypeInit.RunStaticInit();
			}
		}

		internal partial class MarkupTextWriter : IDisposable
		{
			/// <summary>
			/// Holds the indent width in spaces, and buffer mirrors it.
			/// </summary>
			private int indentLevel;

			private bool alwaysQuote;

			private WriterState state;

			private char commentChar;

			private char keyValueSeparator;

			private TextWriter writer;

			private string newLine;

			/// <summary>
			/// Holds exactly indentLevel spaces after each time Indent is set.
			/// </summary>
			private StringBuilder buffer;

			private Stream baseStream;

			private bool disposed;

			public int Indent
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return indentLevel;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					// A negative value is rejected before any field changes, so a failed set
					// leaves the old indent and buffer intact.
					if (value < 0)
					{
						throw new ArgumentException((string)GetResourceString(3226));
					}
					indentLevel = value;
					// The whole buffer is cleared and then one space is appended per level; for
					// example, setting Indent to 3 yields three spaces whatever the buffer held
					// before.
					RemoveFromBuffer(buffer, 0, GetBufferLength(buffer));
					for (int count = 0; count < value; count++)
					{
						AppendToBuffer(buffer, ' ');
					}
				}
			}

			public bool AlwaysQuote
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return alwaysQuote;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					alwaysQuote = value;
				}
			}

			public WriterState State
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// Read-only from outside, because the private state field can change only
					// inside this class.
					return state;
				}
			}

			public char CommentChar
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return commentChar;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					commentChar = value;
				}
			}

			public char KeyValueSeparator
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return keyValueSeparator;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					keyValueSeparator = value;
				}
			}

			public Stream Stream
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// Exposes the underlying stream read-only, since this class offers no setter
					// for it.
					return baseStream;
				}
			}
		}
	}
}
