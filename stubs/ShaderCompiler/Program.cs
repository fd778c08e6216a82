// Stand-in for MonoGame's effect compiler, which needs a Windows shader compiler these machines
// lack. It packs a folder of GLSL pixel shaders, one technique per file named after it, into the
// effect file MonoGame 3.8.3 loads on OpenGL (MGFX version 10, profile 0), wrapped as an .xnb for
// ContentManager.Load<Effect>. A pass keeps SpriteBatch's vertex shader. Parameters are read from
// the shaders: "#define name ps_uniforms_vec4[i].xyzw" gives a float constant in the constant buffer
// ps_uniforms_vec4, and "uniform sampler2D nameSampler;" a texture parameter bound to the next slot
// from 1 (TextureSampler is the sprite's own texture in slot 0).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ShaderCompiler
{
    static class Program
    {
        const string ConstantBufferName = "ps_uniforms_vec4";

        class Constant
        {
            public string Name;
            public int Offset;
            public int Columns;
        }

        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ShaderCompiler <folder of .glsl pixel shaders> <output .xnb>");
                return 1;
            }

            string[] files = Directory.GetFiles(args[0], "*.glsl").OrderBy(f => f).ToArray();
            string[] sources = files.Select(File.ReadAllText).ToArray();

            // Constants and samplers are gathered across every shader, in order of appearance.
            List<Constant> constants = new List<Constant>();
            List<string> samplers = new List<string>();
            foreach (string source in sources)
            {
                foreach (Match m in Regex.Matches(source, @"#define\s+(\w+)\s+" + ConstantBufferName + @"\[(\d+)\]\.([xyzw]+)"))
                {
                    if (constants.Any(c => c.Name == m.Groups[1].Value))
                        continue;
                    constants.Add(new Constant
                    {
                        Name = m.Groups[1].Value,
                        Offset = int.Parse(m.Groups[2].Value) * 16 + "xyzw".IndexOf(m.Groups[3].Value[0]) * 4,
                        Columns = m.Groups[3].Value.Length,
                    });
                }
                foreach (Match m in Regex.Matches(source, @"uniform\s+sampler2D\s+(\w+)Sampler\s*;"))
                {
                    if (m.Groups[1].Value != "Texture" && !samplers.Contains(m.Groups[1].Value))
                        samplers.Add(m.Groups[1].Value);
                }
            }
            int bufferSize = (constants.Max(c => c.Offset + c.Columns * 4) + 15) / 16 * 16;

            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body);

            // Constant buffers: the one that holds every float constant.
            w.Write(1);
            w.Write(ConstantBufferName);
            w.Write((short)bufferSize);
            w.Write(constants.Count);
            for (int i = 0; i < constants.Count; i++)
            {
                w.Write(i);
                w.Write((ushort)constants[i].Offset);
            }

            // Shaders: one pixel shader a file.
            w.Write(sources.Length);
            foreach (string source in sources)
            {
                byte[] code = Encoding.ASCII.GetBytes(source);
                w.Write(false);
                w.Write(code.Length);
                w.Write(code);

                string[] used = samplers.Where(s => source.Contains(s + "Sampler")).ToArray();
                w.Write((byte)used.Length);
                foreach (string sampler in used)
                {
                    int slot = samplers.IndexOf(sampler) + 1;
                    w.Write((byte)0);
                    w.Write((byte)slot);
                    w.Write((byte)slot);
                    // Clamped and unfiltered, as a displacement map wants.
                    w.Write(true);
                    w.Write((byte)1);
                    w.Write((byte)1);
                    w.Write((byte)1);
                    w.Write(new byte[4]);
                    w.Write((byte)1);
                    w.Write(0);
                    w.Write(0);
                    w.Write(0f);
                    w.Write(sampler + "Sampler");
                    w.Write((byte)(constants.Count + samplers.IndexOf(sampler)));
                }
                w.Write((byte)1);
                w.Write((byte)0);
                w.Write((byte)0);
            }

            // Parameters: the constants, then a texture for every sampler.
            w.Write(constants.Count + samplers.Count);
            foreach (Constant c in constants)
            {
                w.Write((byte)(c.Columns == 1 ? 0 : 1));
                w.Write((byte)3);
                w.Write(c.Name);
                w.Write("");
                w.Write(0);
                w.Write((byte)1);
                w.Write((byte)c.Columns);
                w.Write(0);
                w.Write(0);
                for (int i = 0; i < c.Columns; i++)
                    w.Write(0f);
            }
            foreach (string sampler in samplers)
            {
                w.Write((byte)3);
                w.Write((byte)7);
                w.Write(sampler);
                w.Write("");
                w.Write(0);
                w.Write((byte)0);
                w.Write((byte)0);
                w.Write(0);
                w.Write(0);
            }

            // Techniques: one a file, its single pass running that pixel shader.
            w.Write(files.Length);
            for (int i = 0; i < files.Length; i++)
            {
                w.Write(Path.GetFileNameWithoutExtension(files[i]));
                w.Write(0);
                w.Write(1);
                w.Write("P0");
                w.Write(0);
                w.Write(-1);
                w.Write(i);
                w.Write(false);
                w.Write(false);
                w.Write(false);
            }
            w.Write(Encoding.ASCII.GetBytes("MGFX"));

            MemoryStream effect = new MemoryStream();
            BinaryWriter e = new BinaryWriter(effect);
            e.Write(Encoding.ASCII.GetBytes("MGFX"));
            e.Write((byte)10);
            e.Write((byte)0);
            e.Write(BitConverter.ToInt32(System.Security.Cryptography.MD5.HashData(body.ToArray()), 0));
            e.Write(body.ToArray());

            MemoryStream xnb = new MemoryStream();
            BinaryWriter x = new BinaryWriter(xnb);
            x.Write(Encoding.ASCII.GetBytes("XNBd"));
            x.Write((byte)5);
            x.Write((byte)0);
            x.Write(0);
            x.Write7BitEncodedInt(1);
            x.Write("Microsoft.Xna.Framework.Content.EffectReader");
            x.Write(0);
            x.Write7BitEncodedInt(0);
            x.Write7BitEncodedInt(1);
            x.Write((int)effect.Length);
            x.Write(effect.ToArray());
            x.Seek(6, SeekOrigin.Begin);
            x.Write((int)xnb.Length);

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(args[1])));
            File.WriteAllBytes(args[1], xnb.ToArray());
            return 0;
        }
    }
}
