/*
 * Defines named, typed tags and a reader and writer for a flat binary stream of them. Each record
 * is a type byte, an Int16 name length, the name as a BinaryWriter length-prefixed string, and
 * then a payload written by the subclass's WritePayload. Read parses records until the stream ends
 * and keys them by name. Any exception stops the parse and returns the tags read so far. String
 * and Binary payloads go through Utils Base64 with an Int16 length in front, so the writer's and
 * the reader's per-type layouts must stay in step.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SDF {
    /// <summary>
    /// Subclasses set all three fields in their constructors and cast Value back in WritePayload,
    /// so Value must hold the type that matches the subclass, or the cast throws
    /// InvalidCastException.
    /// </summary>
    public abstract class SdfTag
    {
        private SdfTagType mTagType;
        private string mName;
        private object mValue;

        public SdfTagType TagType
        {
            get { return mTagType; }
            set { mTagType = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public object Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public abstract void WritePayload(BinaryWriter bw);
    }

    public static class SdfReader
    {
        public static Dictionary<string,SdfTag> Read(FileStream fs)
        {
            Dictionary<string,SdfTag> tags = new Dictionary<string,SdfTag>();

            BinaryReader br = new BinaryReader(fs);
            // The empty catch turns a truncated stream (EndOfStreamException), a duplicate name or
            // a bad read into a partial result. The reader is not disposed, so fs stays open for
            // the caller.
            try
            {
                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    // The cast does not validate the byte, and an unknown type matches no branch.
                    // Only its header is consumed, so the next pass reads payload bytes as a
                    // header.
                    SdfTagType tagType = (SdfTagType)br.ReadByte();
                    // Skips the Int16 name length, because ReadString uses its own 7-bit length
                    // prefix.
                    br.ReadInt16();
                    string name = br.ReadString();

                    if (tagType == SdfTagType.Float)
                    {
                        SdfFloat sFloat = new SdfFloat(name, br.ReadSingle());
                        // Dictionary.Add throws on a repeated name, and the catch then ends the
                        // read at that record.
                        tags.Add(name, sFloat);
                    }
                    else if (tagType == SdfTagType.Int)
                    {
                        SdfInt sInt = new SdfInt(name, br.ReadInt32());
                        tags.Add(name, sInt);
                    }
                    else if (tagType == SdfTagType.String)
                    {
                        // Skips the Int16 Base64 length, because the text itself arrives through
                        // ReadString.
                        br.ReadInt16();
                        SdfString sString = new SdfString(name, Utils.FromBase64(br.ReadString()));
                        tags.Add(name, sString);
                    }
                    else if (tagType == SdfTagType.Binary)
                    {
                        br.ReadInt16();
                        SdfBinary sBinary = new SdfBinary(name, Utils.FromBase64(br.ReadString()));
                        tags.Add(name, sBinary);
                    }
                    else if (tagType == SdfTagType.Bool)
                    {
                        SdfBool sbool = new SdfBool(name, br.ReadBoolean());
                        tags.Add(name, sbool);
                    }
                    else if (tagType == SdfTagType.ByteArray)
                    {
                        // Only ByteArray uses its Int16 length as the real count, and ReadBytes
                        // returns fewer bytes at the end of the stream instead of throwing.
                        short sLength = br.ReadInt16();
                        SdfByteArray sBytes = new SdfByteArray(name, br.ReadBytes(sLength));
                        tags.Add(name, sBytes);
                    }
                }
            }
            catch
            {

            }

            return tags;
        }
    }
    
    public static class SdfWriter
    {
        public static void Write(FileStream fs, Dictionary<string, SdfTag> sdfTags)
        {
            BinaryWriter bw = new BinaryWriter(fs);
            // Writing always starts at offset 0, whatever fs's current position is.
            bw.Seek(0, SeekOrigin.Begin);

            foreach (string key in sdfTags.Keys)
            {
                SdfTag tag = sdfTags[key];
                bw.Write((byte)tag.TagType);
                // Length counts characters, and the reader discards this value anyway.
                bw.Write((short)tag.Name.Length);
                bw.Write(tag.Name);
                tag.WritePayload(bw);
            }

            // Flush pushes buffered bytes into fs, and the writer is left open, so fs stays
            // usable.
            bw.Flush();
        }
    }


    public class SdfInt : SdfTag
    {
        public SdfInt(string _name, Int32 _value)
        {
            TagType = SdfTagType.Int;
            Name = _name;
            Value = _value;
        }
        
        public override void WritePayload(BinaryWriter bw)
        {
            // Value must be a boxed Int32, because unboxing it as any other numeric type throws.
            bw.Write((Int32)Value);
        }
    }
    public class SdfFloat : SdfTag
    {
        public SdfFloat(string _name, float _value)
        {
            TagType = SdfTagType.Float;
            Name = _name;
            Value = _value;
        }
        public override void WritePayload(BinaryWriter bw)
        {
            bw.Write((float)Value);
        }
    }
    public class SdfString : SdfTag
    {
        public SdfString(string _name, string _value)
        {
            TagType = SdfTagType.String;
            Name = _name;
            Value = _value;
        }
        public override void WritePayload(BinaryWriter bw)
        {
            // The prefix is the Base64 text's character count, cast to Int16, and the reader skips
            // it.
            bw.Write((Int16)Utils.ToBase64(Value.ToString()).Length);
            bw.Write(Utils.ToBase64(Value.ToString()));
        }
    }
    /// <summary>
    /// Holds a string rather than bytes, and has the same Base64 layout as SdfString under a
    /// different type byte.
    /// </summary>
    public class SdfBinary : SdfTag
    {
        public SdfBinary(string _name, string _value)
        {
            TagType = SdfTagType.Binary;
            Name = _name;
            Value = _value;
        }
        public override void WritePayload(BinaryWriter bw)
        {
            bw.Write((Int16)Utils.ToBase64(Value.ToString()).Length);
            bw.Write(Utils.ToBase64((string)Value));
        }
    }
    public class SdfByteArray : SdfTag
    {
        public SdfByteArray(string _name, byte[] _value)
        {
            TagType = SdfTagType.ByteArray;
            Name = _name;
            Value = _value;
        }
        public override void WritePayload(BinaryWriter bw)
        {
            // Lengths above 32767 wrap when cast to Int16, so the reader's ReadBytes gets a
            // negative count, throws, and the read ends there.
            bw.Write((Int16)((byte[])Value).Length);
            bw.Write((byte[])Value);
        }
    }
    public class SdfBool : SdfTag
    {
        public SdfBool(string _name, bool _value)
        {
            TagType = SdfTagType.Bool;
            Name = _name;
            Value = _value;
        }
        public override void WritePayload(BinaryWriter bw)
        {
            // Written as one byte, which ReadBoolean reads back in the Bool branch.
            bw.Write((bool)Value);
        }
    }
}
