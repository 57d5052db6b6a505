/*
 * Tests two controller helpers without any network: the converter for older units' data and the
 * response validator for newer units. A third class checks ConnectionsManager over loopback. The
 * converter tests pin round trips, some exact byte values, and what unknown inputs turn into in
 * each direction. The validator tests pin that allResponsesRecieved fires only once every awaited
 * reply has come from the awaited address. Only ConnectionsManagerTests joins the serial
 * collection, because it is the only class here that opens sockets.
 */
using System.Collections.Generic;
using KComm.Connections;
using LanConfiguratorControlApplication.Controller;
using Xunit;
using Responses = LanConfiguratorControlApplication.Controller.LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses;
using ReasonWait = LanConfiguratorControlApplication.Controller.LanConfiguratorCommNewResponseValidator.ReasonWait;

namespace LanConfiguratorControlApplication.Tests
{
    public class DataConverterTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own converter.
        /// </summary>
        private readonly LanConfiguratorCommOldDataConverter converter = new LanConfiguratorCommOldDataConverter();

        [Fact]
        public void KnownCodes_ConvertBothWays()
        {
            // Each listed speed is written to a byte and read back, and must come out unchanged.
            foreach (int speed in new[] { 115200, 57600, 38400, 19200, 9600, 4800, 2400, 1200 })
                Assert.Equal(speed, converter.byteToPortSpeedConverter(converter.dataPortSpeedToByteConverter(speed)));
            // Pins the exact byte for 9600, which a round trip alone would not catch.
            Assert.Equal(0xF4, converter.dataPortSpeedToByteConverter(9600));
            foreach (string parity in new[] { "None", "Odd", "Even", "Mark", "Space" })
                Assert.Equal(parity, converter.byteToParityConverter(converter.dataParityToByteConverter(parity)));
            foreach (string flow in new[] { "None", "Xon/Xoff", "CTS/RTS" })
                Assert.Equal(flow, converter.byteToFlowConverter(converter.dataFlowToByteConverter(flow)));
            Assert.Equal(7, converter.byteToDatabitsConverter(converter.dataDatabitsToByteConverter(7)));
            Assert.Equal(2, converter.byteToStopbitConverter(converter.dataStopbitToByteConverter(2)));
            // The port is big-endian, high byte first: 0x13 * 256 + 0x88 = 4864 + 136 = 5000.
            Assert.Equal(new byte[] { 0x13, 0x88 }, converter.dataPortNumberToByteConverter(5000));
            Assert.Equal(5000, converter.byteToPortNumberConverter(new byte[] { 0x13, 0x88 }));
            // Lowercase input comes back uppercase and colon-separated.
            Assert.Equal("00:1A:2B:3C:4D:5E", converter.byteToMACAddrConverter(converter.dataMACAddrToByteConverter("00:1a:2b:3c:4d:5e")));
            Assert.Equal("1.5", converter.byteToFirmwareVersionConverter(converter.dataFirmwareVersionToByteConverter("1.5")));
        }

        [Fact]
        public void UnknownCodes_GiveMinusOneOrNullWhenReadAndZeroWhenWritten()
        {
            // The 0 that unknown values are written as does not read back as a speed; it gives -1.
            // A speed such as 300 therefore does not survive a write and read.
            Assert.Equal(-1, converter.byteToPortSpeedConverter(0));
            Assert.Equal(-1, converter.byteToDatabitsConverter(5));
            Assert.Equal(-1, converter.byteToStopbitConverter(3));
            Assert.Null(converter.byteToParityConverter(9));
            Assert.Null(converter.byteToFlowConverter(3));
            Assert.Equal(0, converter.dataPortSpeedToByteConverter(300));
            Assert.Equal(0, converter.dataDatabitsToByteConverter(5));
            Assert.Equal(0, converter.dataStopbitToByteConverter(3));
            // "Odd?" is not "Odd", so parity names have to match exactly.
            Assert.Equal(0, converter.dataParityToByteConverter("Odd?"));
            Assert.Equal(0, converter.dataFlowToByteConverter("DTR"));
        }
    }

    public class ResponseValidatorTests
    {
        [Fact]
        public void AllReceived_OnlyOnceEveryAwaitedReplyHasArrived()
        {
            LanConfiguratorCommNewResponseValidator validator = new LanConfiguratorCommNewResponseValidator();
            List<string> raised = new List<string>();
            validator.allResponsesRecieved += (ipAddr, reason) => raised.Add(ipAddr + " " + reason);
            // StartWait fixes the address and reason, and the awaited replies are registered after
            // it.
            validator.StartWait("127.0.0.3", ReasonWait.DEVICE_CONF_UPDATE);
            validator.SetResponseWait(Responses.Name);
            validator.SetResponseWait(Responses.IP);

            // Only one of the two awaited replies has arrived, so the event must not fire yet.
            validator.SetResponseRecieved(Responses.Name, "127.0.0.3");
            Assert.False(validator.AreAllRecieved());
            Assert.Empty(raised);

            validator.SetResponseRecieved(Responses.IP, "127.0.0.3");
            Assert.True(validator.AreAllRecieved());
            // The second reply completes the set, and the event fires exactly once with the
            // address and the reason.
            Assert.Equal(new[] { "127.0.0.3 DEVICE_CONF_UPDATE" }, raised);
        }

        [Fact]
        public void ReplyFromAnotherAddress_IsIgnored()
        {
            LanConfiguratorCommNewResponseValidator validator = new LanConfiguratorCommNewResponseValidator();
            bool raised = false;
            validator.allResponsesRecieved += (ipAddr, reason) => raised = true;
            validator.StartWait("127.0.0.3", ReasonWait.REQUEST_DEVICE_INFO);
            validator.SetResponseWait(Responses.MAC);

            validator.SetResponseRecieved(Responses.MAC, "127.0.0.5");

            Assert.False(validator.AreAllRecieved());
            Assert.False(raised);
        }
    }

    [Collection("stand-in")]
    public class ConnectionsManagerTests
    {
        [Fact]
        public void KeepsOneConnectionPerAddressAndOnePerBroadcastType()
        {
            // As LanConfiguratorController.SearchDevice does before every search: Mono's settings
            // provider saves a setting still at its default as an empty value.
            Properties.Settings.Default.networkCardAddress = "Auto";
            ConnectionsManager manager = new ConnectionsManager();
            try
            {
                manager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.P3K, "127.0.0.3", (sender, e) => { }, false);
                Connection first = manager.GetConnectionByIP("127.0.0.3");
                // A padded form of the same address adds nothing and replaces nothing: the first
                // connection stays, and no third key appears.
                manager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.P3K, " 127.0.0.3 ", (sender, e) => { }, false);
                // true adds a broadcast connection, which GetAllConnections does not list.
                manager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.P3K, "127.0.0.1", (sender, e) => { }, true);
                Connection broadcast = manager.GetBroadcastConnectionByType(ConnectionsManager.CONNECTION_TYPE.P3K);
                // A second P3K broadcast to another address leaves the first broadcast connection
                // in place.
                manager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.P3K, "127.0.0.9", (sender, e) => { }, true);
                // RAW gets its own broadcast connection; a null handler is accepted here and in
                // the next call.
                manager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.RAW, "127.0.0.1", null, true);
                manager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.P3K, "127.0.0.5", null, false);

                Assert.Same(first, manager.GetConnectionByIP("127.0.0.3"));
                // Assert.Equal compares the keys as a sequence, so their order is checked too.
                Assert.Equal(new[] { "127.0.0.3", "127.0.0.5" }, manager.GetAllConnections().Keys);
                Assert.Same(broadcast, manager.GetBroadcastConnectionByType(ConnectionsManager.CONNECTION_TYPE.P3K));
                Assert.NotSame(broadcast, manager.GetBroadcastConnectionByType(ConnectionsManager.CONNECTION_TYPE.RAW));
                // Returns true for an address it held, and the connection is gone afterwards.
                Assert.True(manager.CloseConnectionByIP("127.0.0.3"));
                Assert.Null(manager.GetConnectionByIP("127.0.0.3"));
            }
            finally
            {
                manager.CloseAllConnections();
            }
        }
    }
}
