// Stand-in for the F1 22 game (not the game): lays out F1 22 UDP packets (format 2022, little endian, packed).
using System;
using System.Buffers.Binary;
using System.Text;

namespace F1GameStandIn
{
    public class PacketWriter
    {
        // full size of each packet id 0..11
        public static readonly int[] Sizes = { 1464, 632, 972, 40, 1257, 1102, 1347, 1058, 1015, 1191, 948, 1155 };

        public readonly byte[] Data;
        private int bas;   // start of the struct the offsets refer to

        public PacketWriter(byte packetId, ulong sessionUID, float sessionTime, uint frame, byte playerCarIndex)
        {
            Data = new byte[Sizes[packetId]];
            U16(0, 2022);
            U8(2, 1); U8(3, 18); U8(4, 1);   // game version 1.18, packet version 1
            U8(5, packetId);
            U64(6, sessionUID);
            F32(14, sessionTime);
            U32(18, frame);
            U8(22, playerCarIndex);
            U8(23, 255);                      // no second player
        }

        // offsets of the following writes are relative to this struct start
        public PacketWriter At(int structStart) { bas = structStart; return this; }

        public void U8(int o, int v) => Data[bas + o] = (byte)v;
        public void U16(int o, int v) => BinaryPrimitives.WriteUInt16LittleEndian(Data.AsSpan(bas + o), (ushort)v);
        public void U32(int o, uint v) => BinaryPrimitives.WriteUInt32LittleEndian(Data.AsSpan(bas + o), v);
        public void U64(int o, ulong v) => BinaryPrimitives.WriteUInt64LittleEndian(Data.AsSpan(bas + o), v);
        public void F32(int o, double v) => BinaryPrimitives.WriteSingleLittleEndian(Data.AsSpan(bas + o), (float)v);
        public void F64(int o, double v) => BinaryPrimitives.WriteDoubleLittleEndian(Data.AsSpan(bas + o), v);
        public void Text(int o, string s, int max)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            Array.Copy(b, 0, Data, bas + o, Math.Min(b.Length, max - 1));   // null terminated
        }
    }
}
