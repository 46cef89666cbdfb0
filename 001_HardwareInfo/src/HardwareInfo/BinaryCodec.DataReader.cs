/*
 * Holds INI-style data as named sections plus comments that appear before any section, and moves
 * it between text and memory. LoadFrom walks a MarkupReader node by node, tracking the most
 * recently opened section so that keys and comments attach to it. WriteTo reverses this: it writes
 * the leading comments, then each section header followed by its key and comment entries, then
 * closes the wrapper writer. The static helpers each cast their object arguments to a concrete
 * type and forward one call, and NoInlining keeps each of them a separate call. MarkupException
 * reports line and column from a reader when one is attached.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace HardwareInfo
{
    internal sealed partial class BinaryCodec
    {
        internal sealed partial class DataReader
        {
            /// <summary>
            /// Starts empty, so WriteTo on a fresh instance writes nothing before closing its
            /// wrapper writer.
            /// </summary>
            public DataReader()
            {
                elements = new ElementCollection();
                // Comments found before the first section header are kept here; WriteTo emits them
                // ahead of every section, in the order they were read.
                entries = new System.Collections.ArrayList();
            }

            public ElementCollection Elements
            {
                get { return elements; }
            }

            /// <summary>
            /// Output order is fixed: leading comments, then each section header with its comment,
            /// then that section's entries in index order. EndElement closes the MarkupTextWriter
            /// after the last section.
            /// </summary>
            public void WriteTo(TextWriter writer)
            {
                MarkupTextWriter output = new MarkupTextWriter(writer);
                MarkupAttribute attribute = null;
                InfoSection section = null;

                foreach (string comment in entries)
                {
                    WriteComment(output, comment);
                }

                for (int i = 0; i < GetElementCount(elements); i++)
                {
                    section = (InfoSection)GetElementAt(elements, i);
                    WriteSectionHeader(output, GetElementName(section), section.GetComment());

                    for (int j = 0; j < GetChildCount(section); j++)
                    {
                        attribute = section.GetEntry(j);
                        // Entries of any kind other than Key or Comment match no case and are not
                        // written.
                        switch (attribute.GetKind())
                        {
                            case NodeKind.Key:
                                // A key is written together with its own trailing comment in a
                                // single call, so the comment stays attached to that key.
                                output.WriteAnnotatedAssignment((string)GetAttributeName(attribute), (string)GetAttributeValue(attribute), attribute.GetComment());
                                break;
                            case NodeKind.Comment:
                                WriteComment(output, GetAttributeComment(attribute));
                                break;
                        }
                    }
                }

                EndElement(output);
            }

            /// <summary>
            /// The StreamWriter is closed in the finally block, so the file is released even if
            /// WriteTo throws partway through.
            /// </summary>
            public void Save(string path)
            {
                StreamWriter writer = new StreamWriter(path);
                try
                {
                    WriteTo(writer);
                }
                finally
                {
                    writer.Close();
                }
            }

            /// <summary>
            /// Reads in non-strict mode until Read returns false, then closes the reader. For
            /// example, the text "; a", "[s]", "k=v", "; b" puts "a" in entries, creates section s,
            /// adds key k with value v to s, and adds "b" to s as a comment.
            /// </summary>
            private void LoadFrom(MarkupReader reader)
            {
                bool inSection = false;
                InfoSection section = null;

                reader.SetStrict(false);

                while (ReadNode(reader))
                {
                    switch (GetNodeKind(reader))
                    {
                        case NodeKind.Section:
                            inSection = true;
                            // A repeated section header removes the earlier section and starts a
                            // new, empty one. Keys from the earlier block are therefore lost, and
                            // only entries after the last header of that name survive.
                            if (FindElement(elements, GetNodeName(reader)) != null)
                            {
                                elements.Remove(reader.Name);
                            }
                            // The new section becomes the target for every following key and
                            // comment until the next header.
                            section = new InfoSection((string)GetNodeName(reader), reader.GetComment());
                            AddElement(elements, section);
                            break;
                        case NodeKind.Key:
                            // Keys attach to the most recently opened section, so a key belongs to
                            // whichever section header came before it in the text. A key before the
                            // first header has no section and is passed over.
                            if (inSection)
                            {
                                AddEntry(section, GetNodeName(reader), GetNodeValue(reader), GetNodeComment(reader));
                            }
                            break;
                        case NodeKind.Comment:
                            // A comment inside a section stays with that section. Only comments
                            // seen before the first header go to the file-level list.
                            if (inSection)
                            {
                                AddChild(section, GetNodeComment(reader));
                            }
                            else
                            {
                                AddComment(entries, GetNodeComment(reader));
                            }
                            break;
                    }
                }

                reader.Close();
            }

            /// <summary>
            /// Maps an option to reader settings. Standard keeps the reader's defaults. Colon turns
            /// the empty flag off and makes ':' the only delimiter. Extended turns the empty flag
            /// off and enables self-closing. Any other value returns a reader with default
            /// settings.
            /// </summary>
            private MarkupReader ReadElement(TextReader input, IniOptions options)
            {
                MarkupReader reader = new MarkupReader(input);

                switch (options)
                {
                    case IniOptions.Standard:
                        break;
                    case IniOptions.Colon:
                        reader.SetEmptyFlag(false);
                        SetDelimiters(reader, new char[] { ':' });
                        break;
                    case IniOptions.Extended:
                        SetEmptyFlag(reader, false);
                        SetSelfClosing(reader, true);
                        break;
                }

                return reader;
            }

            /// <summary>
            /// Each helper below casts its object arguments to the expected type, so passing the
            /// wrong type throws InvalidCastException at the cast rather than inside the called
            /// method.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteComment(object writer, object text)
            {
                ((MarkupTextWriter)writer).WriteComment((string)text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetElementAt(object collection, int index)
            {
                return ((ElementCollection)collection)[index];
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetElementName(object section)
            {
                return ((InfoSection)section).Name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteSectionHeader(object writer, object name, object comment)
            {
                ((MarkupTextWriter)writer).WriteSection((string)name, (string)comment);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetAttributeName(object attribute)
            {
                return ((MarkupAttribute)attribute).Name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetAttributeValue(object attribute)
            {
                return ((MarkupAttribute)attribute).GetValue();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetAttributeComment(object attribute)
            {
                return ((MarkupAttribute)attribute).GetComment();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetChildCount(object section)
            {
                return ((InfoSection)section).EntryCount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetElementCount(object collection)
            {
                return ((ElementCollection)collection).Count;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void EndElement(object writer)
            {
                ((MarkupTextWriter)writer).Close();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static NodeKind GetNodeKind(object reader)
            {
                return ((MarkupReader)reader).GetKind();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetNodeComment(object reader)
            {
                return ((MarkupReader)reader).GetComment();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int AddComment(object list, object value)
            {
                return ((System.Collections.ArrayList)list).Add(value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddChild(object section, object text)
            {
                ((InfoSection)section).AddIndexedEntry((string)text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetNodeName(object reader)
            {
                return ((MarkupReader)reader).Name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FindElement(object collection, object name)
            {
                return ((ElementCollection)collection)[(string)name];
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddElement(object collection, object section)
            {
                ((ElementCollection)collection).AddSection((InfoSection)section);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetNodeValue(object reader)
            {
                return ((MarkupReader)reader).GetValue();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddEntry(object section, object name, object value, object comment)
            {
                ((InfoSection)section).SetEntry((string)name, (string)value, (string)comment);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ReadNode(object reader)
            {
                return ((MarkupReader)reader).Read();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetDelimiters(object reader, object delimiters)
            {
                ((MarkupReader)reader).SetDelimiters((char[])delimiters);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetEmptyFlag(object reader, bool value)
            {
                ((MarkupReader)reader).SetEmptyFlag(value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetSelfClosing(object reader, bool value)
            {
                ((MarkupReader)reader).SetSelfClosing(value);
            }
        }

        [Serializable]
        internal sealed partial class MarkupException : SystemException
        {
            /// <summary>
            /// Neither constructor shown sets this field. While it is null, Line and Column report
            /// 0 and Message falls back to the base message.
            /// </summary>
            private MarkupReader reader;
            private string details = "";

            /// <summary>
            /// Line is read from the attached reader through GetLineOf.
            /// </summary>
            public int Line
            {
                get
                {
                    if (reader != null)
                    {
                        return GetLineOf(reader);
                    }
                    return 0;
                }
            }

            public int Column
            {
                get
                {
                    if (reader != null)
                    {
                        return reader.GetLinePosition();
                    }
                    return 0;
                }
            }

            public override string Message
            {
                get
                {
                    if (reader == null)
                    {
                        return base.Message;
                    }
                    // The looked-up format string receives the base message, Column and Line, in
                    // that order, as arguments 0, 1 and 2.
                    return string.Format(CultureInfo.CurrentCulture, StringSource.ResourceLookup.Lookup(2736), base.Message, Column, Line);
                }
            }

            /// <summary>
            /// Stores a looked-up string in details; reader stays null, so this instance reports no
            /// position.
            /// </summary>
            public MarkupException()
            {
                details = StringSource.ResourceLookup.Lookup(2802);
            }

            protected MarkupException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            /// <summary>
            /// Column is added before line, each under a looked-up name, and only when a reader is
            /// attached. Without a reader, only base data is serialized.
            /// </summary>
            public override void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                base.GetObjectData(info, context);
                if (reader != null)
                {
                    info.AddValue(StringSource.ResourceLookup.Lookup(2848), reader.GetLinePosition());
                    info.AddValue(StringSource.ResourceLookup.Lookup(2872), GetLineOf(reader));
                }
            }

            /// <summary>
            /// Takes an object and casts it to MarkupReader, so Line and GetObjectData read the
            /// line number the same way.
            /// </summary>
            internal static int GetLineOf(object reader)
            {
                return ((MarkupReader)reader).GetLineNumber();
            }
        }
    }
}
