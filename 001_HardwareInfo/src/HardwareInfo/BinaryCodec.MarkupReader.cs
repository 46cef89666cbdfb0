using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace HardwareInfo
{
	internal sealed partial class BinaryCodec
	{
		internal enum NodeKind
		{
			Section,
			Key,
			Comment
		}

		internal enum WriterState
		{
			Start,
			AfterComment,
			InSection,
			Closed
		}

		internal enum IniOptions
		{
			Standard,
			Colon,
			Extended
		}

		/// <summary>
		/// Reads, token for token, the text that MarkupTextWriter writes: lines ended by the line
		/// terminator, section headers in their brackets, comment lines after ';' and key lines with
		/// the key, a delimiter, the value and an optional ';' comment, each part set off by the
		/// writer's spacing.
		/// </summary>
		internal sealed partial class MarkupReader
		{
			private TextReader input;
			private string[] lines;
			private string spacing;
			private string open;
			private string close;
			private int lineNumber;
			private int linePosition;
			private NodeKind kind;
			private string name;
			private string data;
			private string comment;
			private bool strict = true;
			private bool emptyFlag = true;
			private bool selfClosing;
			private char[] delimiters = new char[] { '=' };

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MarkupReader(TextReader input)
			{
				RuntimeSetup.Initializer.Initialize();
				this.input = input;
				lines = input.ReadToEnd().Split(new string[] { StringSource.ResourceLookup.Lookup(3284) }, StringSplitOptions.None);
				spacing = StringSource.ResourceLookup.Lookup(320);
				open = StringSource.ResourceLookup.Lookup(3292);
				close = StringSource.ResourceLookup.Lookup(3298);
			}

			public string Name
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return name;
				}
			}

			/// <summary>
			/// Moves to the next section, key or comment line; a blank line is a comment node with no
			/// comment text, and the empty piece after the text's last line terminator is not a line. A
			/// line that is none of these throws MarkupException in strict mode and is passed over
			/// otherwise.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool Read()
			{
				while (lineNumber < lines.Length)
				{
					string line = lines[lineNumber++];
					string text = line.Trim();
					linePosition = line.Length - line.TrimStart().Length + 1;
					name = data = comment = null;
					if (text.Length == 0)
					{
						if (lineNumber == lines.Length && line.Length == 0)
						{
							break;
						}
						kind = NodeKind.Comment;
						return true;
					}
					if (text[0] == ';')
					{
						kind = NodeKind.Comment;
						comment = StripStart(text.Substring(1), spacing);
						return true;
					}
					int end = text.StartsWith(open) ? text.IndexOf(close, open.Length) : -1;
					if (end >= 0)
					{
						kind = NodeKind.Section;
						name = text.Substring(open.Length, end - open.Length);
						int mark = text.IndexOf(';', end + close.Length);
						comment = mark < 0 ? null : StripStart(text.Substring(mark + 1), spacing);
						return true;
					}
					int at = text.IndexOfAny(delimiters);
					if (at > 0 || (at < 0 && selfClosing))
					{
						kind = NodeKind.Key;
						name = at < 0 ? text : StripEnd(text.Substring(0, at), spacing);
						string rest = at < 0 ? "" : StripStart(text.Substring(at + 1), spacing);
						int mark = emptyFlag ? rest.IndexOf(';') : -1;
						data = mark < 0 ? rest : StripEnd(rest.Substring(0, mark), spacing);
						comment = mark < 0 ? null : StripStart(rest.Substring(mark + 1), spacing);
						return true;
					}
					if (strict)
					{
						throw new MarkupException("The line is not a section, key or comment.", this);
					}
				}
				return false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static string StripStart(string text, string spacing)
			{
				return text.StartsWith(spacing) ? text.Substring(spacing.Length) : text;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static string StripEnd(string text, string spacing)
			{
				return text.EndsWith(spacing) ? text.Substring(0, text.Length - spacing.Length) : text;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public NodeKind GetKind()
			{
				return kind;
			}

			/// <summary>
			/// The comment of the current node, or null when it has none.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetComment()
			{
				return comment;
			}

			/// <summary>
			/// The value of the current key.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetValue()
			{
				return data;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Close()
			{
				input.Close();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetStrict(bool value)
			{
				strict = value;
			}

			/// <summary>
			/// With false, a ';' after a key's value stays part of the value.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetEmptyFlag(bool value)
			{
				emptyFlag = value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetDelimiters(char[] value)
			{
				delimiters = value;
			}

			/// <summary>
			/// With true, a line with no delimiter is a key with an empty value.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetSelfClosing(bool value)
			{
				selfClosing = value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public int GetLineNumber()
			{
				return lineNumber;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public int GetLinePosition()
			{
				return linePosition;
			}
		}

		internal sealed partial class MarkupAttribute
		{
			private string name;
			private string value;
			private NodeKind kind;
			private string comment;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MarkupAttribute(string name, string value, NodeKind kind, string comment)
			{
				this.name = name;
				this.value = value;
				this.kind = kind;
				this.comment = comment;
			}

			public string Name
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return name;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetValue()
			{
				return value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetValue(string value)
			{
				this.value = value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetComment()
			{
				return comment;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetComment(string comment)
			{
				this.comment = comment;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public NodeKind GetKind()
			{
				return kind;
			}
		}

		internal sealed partial class MarkupException
		{
			public MarkupException(string message, MarkupReader reader)
				: base(message)
			{
				this.reader = reader;
			}
		}

		internal sealed partial class DataReader
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public DataReader(TextReader reader, IniOptions options)
				: this()
			{
				LoadFrom(ReadElement(reader, options));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public DataReader(Stream stream)
				: this(new StreamReader(stream))
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public DataReader(string path)
				: this(new StreamReader(path))
			{
			}
		}

		internal sealed partial class InfoSection
		{
			private OrderedDictionary entries;
			private string sectionName;
			private string comment;
			private int nextIndex;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public InfoSection(string name)
				: this(name, null)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public InfoSection(string name, string comment)
			{
				Initialize();
				sectionName = name;
				this.comment = comment;
				entries = new OrderedDictionary();
			}

			public string Name
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sectionName;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetComment()
			{
				return comment;
			}
		}

		internal partial class AdapterInfoReader
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void InitializeInstance(object instance)
			{
				RuntimeSetup.Initializer.Initialize();
			}
		}

		/// <summary>
		/// The start-up hooks of the nested classes that call them unqualified.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeInstance(object instance)
		{
			RuntimeSetup.Initializer.Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ConstructBase(object instance)
		{
			RuntimeSetup.Initializer.Initialize();
		}
	}
}
