// Stand-in for Microsoft Excel's object model (a workbook's VBA project, Microsoft.Vbe.Interop) read from the file's xl/vbaProject.bin, not Excel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using OpenMcdf;
using Vbe = Microsoft.Vbe.Interop;

namespace ExcelStandIn
{
    public class VBProject : Vbe.VBProject
    {
        readonly VBComponents components;

        VBProject(List<VBComponent> list)
        {
            components = new VBComponents(list);
        }

        public Vbe.VBComponents VBComponents
        {
            get { return components; }
        }

        // The modules of the package's xl/vbaProject.bin (a compound file, MS-OVBA); an empty project without one.
        internal static VBProject Read(byte[] package)
        {
            List<VBComponent> list = new List<VBComponent>();
            ZipArchiveEntry entry = package == null ? null : new ZipArchive(new MemoryStream(package)).GetEntry("xl/vbaProject.bin");
            if (entry == null)
            {
                return new VBProject(list);
            }
            MemoryStream bin = new MemoryStream();
            using (Stream s = entry.Open())
            {
                s.CopyTo(bin);
            }
            using (RootStorage root = RootStorage.Open(bin))
            {
                Storage vba = root.OpenStorage("VBA");
                byte[] dir = Decompress(ReadAll(vba.OpenStream("dir")), 0);
                Encoding encoding = Encoding.GetEncoding(1252);
                string name = null, stream = null;
                int offset = 0;
                bool procedural = false;
                List<Tuple<string, string, int, bool>> modules = new List<Tuple<string, string, int, bool>>();
                for (int p = 0; p + 6 <= dir.Length;)
                {
                    int id = BitConverter.ToUInt16(dir, p);
                    int size = id == 0x0009 ? 6 : BitConverter.ToInt32(dir, p + 2); // PROJECTVERSION's size field says 4 but 6 bytes follow
                    p += 6;
                    switch (id)
                    {
                        case 0x0003: encoding = Encoding.GetEncoding(BitConverter.ToUInt16(dir, p)); break; // PROJECTCODEPAGE
                        case 0x0019: name = encoding.GetString(dir, p, size); procedural = false; break;  // MODULENAME
                        case 0x0047: name = Encoding.Unicode.GetString(dir, p, size); break;            // MODULENAMEUNICODE
                        case 0x001A: stream = encoding.GetString(dir, p, size); break;                  // MODULESTREAMNAME
                        case 0x0032: stream = Encoding.Unicode.GetString(dir, p, size); break;          // its Unicode form
                        case 0x0031: offset = BitConverter.ToInt32(dir, p); break;                      // MODULEOFFSET
                        case 0x0021: procedural = true; break;                                          // MODULETYPE procedural
                        case 0x002B: modules.Add(Tuple.Create(name, stream, offset, procedural)); break; // module terminator
                    }
                    p += size;
                }
                // The PROJECT stream says which non-procedural modules are documents (100), classes (2) or forms (3).
                Dictionary<string, int> types = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                foreach (string line in encoding.GetString(ReadAll(root.OpenStream("PROJECT"))).Split('\r', '\n'))
                {
                    int eq = line.IndexOf('=');
                    string key = eq < 0 ? "" : line.Substring(0, eq);
                    int code = key == "Document" ? 100 : key == "Class" ? 2 : key == "BaseClass" ? 3 : key == "Module" ? 1 : 0;
                    if (code > 0)
                    {
                        types[line.Substring(eq + 1).Split('/')[0]] = code;
                    }
                }
                foreach (Tuple<string, string, int, bool> m in modules)
                {
                    string text = encoding.GetString(Decompress(ReadAll(vba.OpenStream(m.Item2)), m.Item3));
                    int type = m.Item4 ? 1 : types.ContainsKey(m.Item1) && types[m.Item1] > 1 ? types[m.Item1] : 2;
                    list.Add(new VBComponent(m.Item1, (Vbe.vbext_ComponentType)type, new CodeModule(text)));
                }
            }
            return new VBProject(list);
        }

        static byte[] ReadAll(Stream stream)
        {
            using (stream)
            {
                MemoryStream copy = new MemoryStream();
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        // MS-OVBA 2.4.1: a signature byte 1, then chunks of at most 4096 decompressed bytes, each with a 2-byte header
        // (size - 3 in bits 0-11, compressed flag in bit 15); a compressed chunk is flag bytes each followed by 8 tokens:
        // a literal byte (bit 0) or a 2-byte copy token (bit 1) whose offset/length split depends on the position in the chunk.
        internal static byte[] Decompress(byte[] data, int pos)
        {
            if (data[pos++] != 1)
            {
                throw new InvalidDataException("Not an MS-OVBA compressed container.");
            }
            List<byte> output = new List<byte>();
            while (pos + 2 <= data.Length)
            {
                int header = BitConverter.ToUInt16(data, pos);
                int end = Math.Min(data.Length, pos + (header & 0x0FFF) + 3);
                int start = output.Count;
                pos += 2;
                if ((header & 0x8000) == 0)
                {
                    output.AddRange(data.Skip(pos).Take(4096));
                    pos += 4096;
                    continue;
                }
                while (pos < end)
                {
                    int flags = data[pos++];
                    for (int bit = 0; bit < 8 && pos < end; bit++)
                    {
                        if ((flags & (1 << bit)) == 0)
                        {
                            output.Add(data[pos++]);
                            continue;
                        }
                        int token = BitConverter.ToUInt16(data, pos);
                        pos += 2;
                        int bitCount = 4;
                        while ((1 << bitCount) < output.Count - start)
                        {
                            bitCount++;
                        }
                        int length = (token & (0xFFFF >> bitCount)) + 3;
                        int offset = (token >> (16 - bitCount)) + 1;
                        for (int i = 0; i < length; i++)
                        {
                            output.Add(output[output.Count - offset]);
                        }
                    }
                }
            }
            return output.ToArray();
        }
    }

    public class VBComponents : Vbe.VBComponents, IEnumerable
    {
        readonly List<VBComponent> list;

        internal VBComponents(List<VBComponent> list)
        {
            this.list = list;
        }

        public int Count
        {
            get { return list.Count; }
        }

        public Vbe.VBComponent Item(object index)
        {
            string name = index as string;
            VBComponent component = name != null ? list.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase))
                : list.ElementAtOrDefault(Convert.ToInt32(index) - 1);
            if (component == null)
            {
                throw new COMException("Subscript out of range", unchecked((int)0x8002000B));
            }
            return component;
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public class VBComponent : Vbe.VBComponent
    {
        readonly CodeModule code;

        internal VBComponent(string name, Vbe.vbext_ComponentType type, CodeModule code)
        {
            Name = name;
            Type = type;
            this.code = code;
        }

        public string Name { get; set; }
        public Vbe.vbext_ComponentType Type { get; private set; }

        public Vbe.CodeModule CodeModule
        {
            get { return code; }
        }
    }

    // The code as the VBA editor shows it: without the hidden Attribute lines.
    public class CodeModule : Vbe.CodeModule
    {
        readonly List<string> lines;

        internal CodeModule(string source)
        {
            lines = source.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).Where(l => !l.StartsWith("Attribute ")).ToList();
            if (lines.Count > 0 && lines[lines.Count - 1].Length == 0)
            {
                lines.RemoveAt(lines.Count - 1);
            }
        }

        public int CountOfLines
        {
            get { return lines.Count; }
        }

        [IndexerName("Lines")]
        public string this[int StartLine, int Count]
        {
            get
            {
                if (StartLine < 1 || Count < 0 || StartLine > lines.Count + 1)
                {
                    throw new COMException("Invalid line number", unchecked((int)0x800A0009));
                }
                return string.Join("\r\n", lines.Skip(StartLine - 1).Take(Count));
            }
        }

        string Vbe.CodeModule.get_Lines(int StartLine, int Count)
        {
            return this[StartLine, Count];
        }
    }
}
