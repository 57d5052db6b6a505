/*
 * Converts between the byte encoding of device settings and the values shown to users: MAC
 * address, serial speed, data bits, parity, stop bits, flow control, port number and firmware
 * version. The byte-to-value table methods return -1 or null for a byte not in their table. The
 * value-to-byte methods return 0 for a value not in their table.
 */
using System;

namespace LanConfiguratorControlApplication.Controller
{
    public class LanConfiguratorCommOldDataConverter
    {
        public LanConfiguratorCommOldDataConverter() { }

        /// <summary>
        /// Needs at least six bytes and ignores any beyond them. Example: 00 1A 2B 3C 4D 5E becomes
        /// "00:1A:2B:3C:4D:5E", with each byte as two upper-case hex digits.
        /// </summary>
        public string byteToMACAddrConverter(byte[] bytes)
        {
            return string.Format("{0}:{1}:{2}:{3}:{4}:{5}", bytes[0].ToString("X2"), bytes[1].ToString("X2"),
                                                            bytes[2].ToString("X2"), bytes[3].ToString("X2"),
                                                            bytes[4].ToString("X2"), bytes[5].ToString("X2"));
        }
        /// <summary>
        /// Must stay the exact inverse of dataPortSpeedToByteConverter, e.g. 244 maps to 9600 and
        /// 9600 back to 0xF4 (244).
        /// </summary>
        public int byteToPortSpeedConverter(byte data)
        {
            if (data == 255) return 115200;
            if (data == 254) return 57600;
            if (data == 253) return 38400;
            if (data == 250) return 19200;
            if (data == 244) return 9600;
            if (data == 232) return 4800;
            if (data == 208) return 2400;
            if (data == 160) return 1200;
            return -1;
        }
        public int byteToDatabitsConverter(byte data)
        {
            if (data == 7) return 7;
            if (data == 8) return 8;
            return -1;
        }
        public string byteToParityConverter(byte data)
        {
            if (data == 0) return "None";
            if (data == 1) return "Odd";
            if (data == 2) return "Even";
            if (data == 3) return "Mark";
            if (data == 4) return "Space";
            return null;
        }
        public int byteToStopbitConverter(byte data)
        {
            if (data == 1) return 1;
            if (data == 2) return 2;
            return -1;
        }
        public string byteToFlowConverter(byte data)
        {
            if (data == 0) return "None";
            if (data == 1) return "Xon/Xoff";
            if (data == 2) return "CTS/RTS";
            return null;
        }
        /// <summary>
        /// Big-endian: {0x13, 0x88} gives 19 * 256 + 136 = 5000. Needs at least two bytes.
        /// </summary>
        public int byteToPortNumberConverter(byte[] data)
        {
            return data[0] * 256 + data[1];
        }
        /// <summary>
        /// {1, 7} gives "1.7"; each byte is printed in decimal without padding.
        /// </summary>
        public string byteToFirmwareVersionConverter(byte[] data)
        {
            return data[0] + "." + data[1];
        }
        /// <summary>
        /// Each colon-separated group is parsed as hex. Fewer than six groups leave the trailing
        /// bytes 0, more than six throw IndexOutOfRangeException, and a non-hex group throws
        /// FormatException.
        /// </summary>
        public byte[] dataMACAddrToByteConverter(string macAddr)
        {
            byte[] newAddr = new byte[6];
            string[] splits = macAddr.Split(':');
            for (int i = 0; i < splits.Length; i++)
            {
                newAddr[i] = Byte.Parse(splits[i], System.Globalization.NumberStyles.HexNumber);
            }
            return newAddr;

        }
        public byte dataPortSpeedToByteConverter(int speed)
        {
            if (speed == 115200) return 0xFF;
            if (speed == 57600) return 0xFE;
            if (speed == 38400) return 0xFD;
            if (speed == 19200) return 0xFA;
            if (speed == 9600) return 0xF4;
            if (speed == 4800) return 0xE8;
            if (speed == 2400) return 0xD0;
            if (speed == 1200) return 0xA0;
            // 0 is outside the decoder's speed table, so an unknown speed written this way reads
            // back as -1.
            return 0x0;
        }
        public byte dataDatabitsToByteConverter(int databits)
        {
            if (databits == 7) return 7;
            if (databits == 8) return 8;
            return 0;
        }
        /// <summary>
        /// An unknown parity encodes as 0, the same byte as "None"; dataFlowToByteConverter treats
        /// unknown flow the same way.
        /// </summary>
        public byte dataParityToByteConverter(string parity)
        {
            if (parity == "None") return 0;
            if (parity == "Odd") return 1;
            if (parity == "Even") return 2;
            if (parity == "Mark") return 3;
            if (parity == "Space") return 4;
            return 0;
        }
        public byte dataStopbitToByteConverter(int data)
        {
            if (data == 1) return 1;
            if (data == 2) return 2;
            return 0;
        }
        public byte dataFlowToByteConverter(string flow)
        {
            if (flow == "None") return 0;
            if (flow == "Xon/Xoff") return 1;
            if (flow == "CTS/RTS") return 2;
            return 0;
        }
        /// <summary>
        /// Inverse of byteToPortNumberConverter: 5000 gives {0x13, 0x88}; only the low 16 bits of
        /// port are kept.
        /// </summary>
        public byte[] dataPortNumberToByteConverter(int port)
        {
            byte[] retval = new byte[2];
            retval[0] = (byte)(port >> 8);
            retval[1] = (byte)(port & 0x00FF);
            return retval;
        }
        /// <summary>
        /// Inverse of byteToFirmwareVersionConverter: "1.7" gives {1, 7}. A string without a dot
        /// throws IndexOutOfRangeException, and a part above 255 throws OverflowException.
        /// </summary>
        public byte[] dataFirmwareVersionToByteConverter(string firmwareVer)
        {
            string[] splits = firmwareVer.Split('.');
            byte[] data = new byte[2];
            data[0] = Byte.Parse(splits[0]);
            data[1] = Byte.Parse(splits[1]);
            return data;
        }
    }
}
