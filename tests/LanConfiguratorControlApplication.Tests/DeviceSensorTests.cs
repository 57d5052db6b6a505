/*
 * Checks how DeviceSensor reports units it polls over P3K connections that ConnectionsManager
 * opens. In the first test a UnitsHost answers at 127.0.0.5. The sensor must stay quiet while that
 * unit is OK, raise deviceNotResponding once the unit is made SILENT, and raise
 * deviceRespondingAgain when it is OK again. The second test calls StartSensing a second time with
 * a smaller set of connections, then pushes a reply into the connection that was left out, and
 * expects no exception. Each test stops the sensor and closes its connections in finally, so
 * nothing stays open for the next test in the serial collection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using DeviceStandIn;
using KComm.Connections;
using LanConfiguratorControlApplication.Controller;
using Xunit;

namespace LanConfiguratorControlApplication.Tests
{
    /// <summary>
    /// Joins the collection that JobTests defines with parallelization off, so this test never runs
    /// while another one drives the same loopback units.
    /// </summary>
    [Collection("stand-in")]
    public class DeviceSensorTests
    {
        [Fact]
        public void SilentUnit_IsReportedNotResponding_ThenRespondingAgain()
        {
            using (UnitsHost units = new UnitsHost())
            {
                units.Start();
                // Set before ConnectionsManager is constructed, as in ConnectionsManagerTests.
                Properties.Settings.Default.networkCardAddress = "Auto";
                ConnectionsManager connections = new ConnectionsManager();
                // The final false adds a per-address connection; true would add a broadcast one,
                // which GetAllConnections does not list.
                connections.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.P3K, "127.0.0.5", (sender, e) => { }, false);
                DeviceSensor sensor = new DeviceSensor(200, 1000);
                string notResponding = null, respondingAgain = null;
                // The handlers signal events, so each wait ends as soon as the sensor raises its
                // event; the strings are only read after WaitOne returns.
                ManualResetEvent silent = new ManualResetEvent(false), back = new ManualResetEvent(false);
                sensor.deviceNotResponding += (ipAddr, connection) => { notResponding = ipAddr; silent.Set(); };
                sensor.deviceRespondingAgain += (ipAddr, connection) => { respondingAgain = ipAddr; back.Set(); };
                try
                {
                    sensor.StartSensing(connections.GetAllConnections(), "#HANDSHAKE?\r");
                    // With the unit answering, 1.5 s of sensing must pass without a not-responding
                    // report.
                    Thread.Sleep(1500);
                    Assert.Null(notResponding);

                    units["127.0.0.5"].Condition = Condition.SILENT;
                    // WaitOne returns false after 5 s, so a sensor that never reports fails the
                    // assert instead of hanging the test.
                    Assert.True(silent.WaitOne(5000));
                    Assert.Equal("127.0.0.5", notResponding);
                    Assert.Null(respondingAgain);

                    // Setting the unit back to OK must bring the second event, for the same
                    // address.
                    units["127.0.0.5"].Condition = Condition.OK;
                    Assert.True(back.WaitOne(5000));
                    Assert.Equal("127.0.0.5", respondingAgain);
                }
                finally
                {
                    // Runs even when an assert fails, so neither the sensor nor the sockets
                    // outlive this test.
                    sensor.StopSensing();
                    connections.CloseAllConnections();
                }
            }
        }

        [Fact]
        public void DataFromADeviceNoLongerSensed_IsIgnored()
        {
            // No UnitsHost is started here, because the reply is injected straight into the
            // protocol and nothing has to answer on the wire.
            Properties.Settings.Default.networkCardAddress = "Auto";
            ConnectionsManager connections = new ConnectionsManager();
            connections.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.P3K, "127.0.0.3", (sender, e) => { }, false);
            connections.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.P3K, "127.0.0.5", (sender, e) => { }, false);
            Connection dropped = connections.GetConnectionByIP("127.0.0.3");
            DeviceSensor sensor = new DeviceSensor(60000, 300000);
            try
            {
                sensor.StartSensing(connections.GetAllConnections(), "#HANDSHAKE?\r");
                sensor.StartSensing(new Dictionary<string, Connection> { { "127.0.0.5", connections.GetConnectionByIP("127.0.0.5") } }, "#HANDSHAKE?\r");

                // Record.Exception returns null only if DataReceived throws nothing, so data for
                // an address that is no longer sensed must be ignored quietly.
                Assert.Null(Record.Exception(() => dropped.protocol.DataReceived(Encoding.ASCII.GetBytes("~01@HANDSHAKE OK\r\n"))));
            }
            finally
            {
                sensor.StopSensing();
                connections.CloseAllConnections();
            }
        }
    }
}
