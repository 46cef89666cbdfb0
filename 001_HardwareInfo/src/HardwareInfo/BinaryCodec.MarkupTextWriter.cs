/*
 * Writes an INI-style text document, made of section headers, key/value assignment lines and
 * comment lines, through a wrapped TextWriter, and keeps an insertion-ordered dictionary alongside
 * it. MarkupTextWriter tracks a state that starts at Start, moves to AfterComment after a comment
 * or blank line, to InSection after a section header, and to Closed after Close. Assignments are
 * only accepted once a section header has been written. Every line is built from
 * resource-looked-up fragments and ends up in WriteLine, which goes through WriteRaw.
 * OrderedDictionary pairs a Hashtable for key lookup with an ArrayList of DictionaryEntry values
 * that keeps insertion order.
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
		internal partial class MarkupTextWriter : IDisposable
		{
			/// <summary>
			/// Sets the default comment and separator characters. If the target is a StreamWriter,
			/// it also captures the underlying stream so Dispose can close it as well; any other
			/// TextWriter leaves baseStream null.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public MarkupTextWriter(TextWriter textWriter)
			{
				commentChar = ';';
				keyValueSeparator = '=';
				newLine = (string)GetResourceString(3284);
				buffer = new StringBuilder();
				writer = textWriter;
				StreamWriter streamWriter = textWriter as StreamWriter;
				if (streamWriter != null)
				{
					baseStream = (Stream)GetBaseStream(streamWriter);
				}
			}

			/// <summary>
			/// Closes the writer and marks the state Closed, so any later write throws. It does not
			/// set the disposed flag, so a later Dispose still runs its close steps.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Close()
			{
				CloseWriter(writer);
				state = WriterState.Closed;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Flush()
			{
				writer.Flush();
			}

			/// <summary>
			/// Delegates to the wrapped writer, so for a StringWriter this returns the text written
			/// so far.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override string ToString()
			{
				return writer.ToString();
			}

			/// <summary>
			/// Entering InSection here is what lets EnsureWritable accept assignments afterwards.
			/// The section name sits between two resource fragments.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteSection(string section)
			{
				ThrowIfClosed();
				state = WriterState.InSection;
				string line = (string)ConcatThree(GetResourceString(3292), section, GetResourceString(3298));
				WriteLine(line);
			}

			/// <summary>
			/// A null comment makes FormatComment return an empty string, so this then writes the
			/// same line as the one-argument overload.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteSection(string section, string comment)
			{
				ThrowIfClosed();
				state = WriterState.InSection;
				string line = (string)ConcatFour(GetResourceString(3292), section, GetResourceString(3298), FormatComment(comment));
				WriteLine(line);
			}

			/// <summary>
			/// The five parts join as key, spacer, separator, spacer and the quoted value. The char
			/// separator is turned into text by string.Concat over an object array.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteAssignment(string key, string value)
			{
				EnsureWritable();
				object[] parts = new object[5]
				{
					key,
					GetResourceString(320),
					keyValueSeparator,
					GetResourceString(320),
					Quote(value)
				};
				string line = (string)ConcatArray(parts);
				WriteLine(line);
			}

			/// <summary>
			/// Same layout as WriteAssignment, with FormatComment's output appended as a sixth part
			/// on the same line.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteAnnotatedAssignment(string key, string value, string comment)
			{
				EnsureWritable();
				object[] parts = new object[6]
				{
					key,
					GetResourceString(320),
					keyValueSeparator,
					GetResourceString(320),
					Quote(value),
					FormatComment(comment)
				};
				string line = (string)ConcatArray(parts);
				WriteLine(line);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void EndLine()
			{
				ThrowIfClosed();
				// A blank line moves the writer out of Start, but it still does not open a
				// section, so assignments keep failing until WriteSection runs.
				if (state == WriterState.Start)
				{
					state = WriterState.AfterComment;
				}
				WriteLine("");
			}

			/// <summary>
			/// A null comment writes an empty line with no comment character, but it still moves
			/// the state out of Start.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteComment(string comment)
			{
				ThrowIfClosed();
				if (state == WriterState.Start)
				{
					state = WriterState.AfterComment;
				}
				if (comment == null)
				{
					WriteLine("");
				}
				else
				{
					WriteLine((string)ConcatObjects(commentChar, GetResourceString(320), comment));
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				Dispose(disposing: true);
			}

			/// <summary>
			/// The disposed flag turns repeated calls into no-ops. The writer is closed before its
			/// base stream, and the finalizer is suppressed only on the disposing path.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected virtual void Dispose(bool disposing)
			{
				if (!disposed)
				{
					writer.Close();
					if (baseStream != null)
					{
						CloseStream(baseStream);
					}
					disposed = true;
					if (disposing)
					{
						SuppressFinalizer(this);
					}
				}
			}

			/// <summary>
			/// When alwaysQuote is set, the quotes are added first, so RemoveEscapes runs over the
			/// quoted string as a whole.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private string Quote(string value)
			{
				string text;
				if (alwaysQuote)
				{
					text = RemoveEscapes(string.Concat('"', value, '"'));
				}
				else
				{
					text = RemoveEscapes(value);
				}
				return text;
			}

			/// <summary>
			/// Start and AfterComment both reject assignments with the same message, because no
			/// section header has been written yet. Only other states fall through without
			/// throwing.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void EnsureWritable()
			{
				ThrowIfClosed();
				switch (state)
				{
				case WriterState.Start:
				case WriterState.AfterComment:
					throw new InvalidOperationException((string)GetResourceString(3304));
				case WriterState.Closed:
					throw new InvalidOperationException((string)GetResourceString(3366));
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void ThrowIfClosed()
			{
				if (state == WriterState.Closed)
				{
					throw new InvalidOperationException((string)GetResourceString(3366));
				}
			}

			/// <summary>
			/// Returns an empty string for null so callers can concatenate the result without a
			/// null check. Otherwise the result is spacer, comment character, spacer, text.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private string FormatComment(string comment)
			{
				if (comment == null)
				{
					return "";
				}
				object[] parts = new object[4];
				parts[0] = GetResourceString(320);
				parts[1] = commentChar;
				parts[2] = GetResourceString(320);
				parts[3] = comment;
				return (string)ConcatArray(parts);
			}

			/// <summary>
			/// Whatever the buffer holds is prefixed to every write. Nothing here changes the
			/// buffer, so that same prefix repeats on each line.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteRaw(string text)
			{
				string value = (string)ConcatPair(buffer.ToString(), text);
				writer.Write(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteLine(string text)
			{
				WriteRaw((string)ConcatPair(text, newLine));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private string RemoveEscapes(string text)
			{
				return (string)ReplaceText(text, GetResourceString(3410), "");
			}

			/// <summary>
			/// Every literal fragment of the output (newline, brackets, spacer, messages) comes
			/// from this lookup by numeric id.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetResourceString(int id)
			{
				return StringSource.ResourceLookup.Lookup(id);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetBufferLength(object builder)
			{
				return ((StringBuilder)builder).Length;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object RemoveFromBuffer(object builder, int startIndex, int length)
			{
				return ((StringBuilder)builder).Remove(startIndex, length);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object AppendToBuffer(object builder, char value)
			{
				return ((StringBuilder)builder).Append(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetBaseStream(object streamWriter)
			{
				return ((StreamWriter)streamWriter).BaseStream;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CloseWriter(object textWriter)
			{
				((TextWriter)textWriter).Close();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatThree(object first, object second, object third)
			{
				return string.Concat((string)first, (string)second, (string)third);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatFour(object first, object second, object third, object fourth)
			{
				return string.Concat((string)first, (string)second, (string)third, (string)fourth);
			}

			/// <summary>
			/// string.Concat(object[]) converts each element with ToString and treats null elements
			/// as empty, which is why a char can sit in the array.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatArray(object values)
			{
				return string.Concat((object[])values);
			}

			/// <summary>
			/// Takes objects so the char comment character can be passed directly, without
			/// converting it first.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatObjects(object first, object second, object third)
			{
				return string.Concat(first, second, third);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CloseStream(object stream)
			{
				((Stream)stream).Close();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SuppressFinalizer(object instance)
			{
				GC.SuppressFinalize(instance);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatPair(object first, object second)
			{
				return string.Concat((string)first, (string)second);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ReplaceText(object text, object oldValue, object newValue)
			{
				return ((string)text).Replace((string)oldValue, (string)newValue);
			}
		}

		internal sealed partial class OrderedDictionary : IDictionary, ICollection, IEnumerable
		{
			/// <summary>
			/// Maps each key to its value for direct lookup, and must hold the same pairs as
			/// entries.
			/// </summary>
			private Hashtable lookup;

			/// <summary>
			/// Holds DictionaryEntry items in insertion order; a list position is the index used by
			/// GetValueAt and SetValueAt.
			/// </summary>
			private ArrayList entries;

			public int Count
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return entries.Count;
				}
			}

			public bool IsFixedSize
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return false;
				}
			}

			public bool IsReadOnly
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return false;
				}
			}

			public bool IsSynchronized
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return false;
				}
			}

			/// <summary>
			/// Has no range check of its own, so an invalid index fails inside the list access.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public object GetValueAt(int index)
			{
				return ((DictionaryEntry)GetListEntry(entries, index)).Value;
			}

			/// <summary>
			/// For example, with three entries, index 2 replaces the third value while keeping its
			/// key, and index 3 throws. Both stores are updated so they stay consistent.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetValueAt(int index, object value)
			{
				if (index < 0 || index >= Count)
				{
					throw new ArgumentOutOfRangeException(StringSource.ResourceLookup.Lookup(3416));
				}
				DictionaryEntry dictionaryEntry = (DictionaryEntry)entries[index];
				object key = dictionaryEntry.Key;
				SetListEntry(entries, index, new DictionaryEntry(key, value));
				SetTableEntry(lookup, key, value);
			}

			public object this[object key]
			{
				// Hashtable returns null for a missing key, so a missing key and a stored null
				// look the same here.
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return lookup[key];
				}
				// An existing key is updated in place in both stores, using IndexOfKey to find its
				// list position, so the order does not change. A new key goes through Add.
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					if (TableContains(lookup, key))
					{
						SetTableEntry(lookup, key, value);
						SetListEntry(entries, IndexOfKey(key), new DictionaryEntry(key, value));
					}
					else
					{
						Add(key, value);
					}
				}
			}

			/// <summary>
			/// Builds a fresh ArrayList snapshot in insertion order, so changes made after the call
			/// are not reflected in it.
			/// </summary>
			public ICollection Keys
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					ArrayList arrayList = new ArrayList();
					for (int i = 0; i < ListCount(entries); i++)
					{
						arrayList.Add(((DictionaryEntry)GetListEntry(entries, i)).Key);
					}
					return arrayList;
				}
			}

			public ICollection Values
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					ArrayList arrayList = new ArrayList();
					for (int i = 0; i < entries.Count; i++)
					{
						ListAdd(arrayList, ((DictionaryEntry)GetListEntry(entries, i)).Value);
					}
					return arrayList;
				}
			}

			/// <summary>
			/// Returns the instance itself; IsSynchronized is false, so callers must lock on this
			/// object themselves.
			/// </summary>
			public object SyncRoot
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this;
				}
			}
		}
	}
}
