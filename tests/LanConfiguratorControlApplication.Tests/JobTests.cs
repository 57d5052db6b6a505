using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DeviceStandIn;
using LanConfiguratorControlApplication.Controller;
using Xunit;

namespace LanConfiguratorControlApplication.Tests
{
    [CollectionDefinition("stand-in", DisableParallelization = true)]
    public class StandInCollection
    {
    }

    /// <summary>
    /// The jobs through LanConfiguratorController, as FrmMain joins it, against the device
    /// stand-in on 127.0.0.x.
    /// </summary>
    [Collection("stand-in")]
    public class JobTests : IDisposable
    {
        private readonly UnitsHost units = new UnitsHost();
        private readonly LanConfiguratorController controller;

        public JobTests()
        {
            units.Start();
            controller = new LanConfiguratorController("127.0.0.1");
        }

        public void Dispose()
        {
            // Connections are closed before the units stop, in the reverse order of setup.
            controller.CloseAllConnections();
            units.Stop();
        }

        private Dictionary<string, DeviceInfo> search()
        {
            // TrySetResult ignores any later event. The dictionary is copied at the moment the
            // event fires, so the test checks what that search reported.
            var found = new TaskCompletionSource<Dictionary<string, DeviceInfo>>();
            LanConfiguratorController.devicesSearchEndedHandler handler = devices => found.TrySetResult(new Dictionary<string, DeviceInfo>(devices));
            controller.devicesSearchEnded += handler;
            // The handler is attached before SearchDevice, so an event raised early is not lost.
            controller.SearchDevice();
            // 15 s bounds the wait; if the search never ends, the assert fails instead of the test
            // hanging.
            Assert.True(found.Task.Wait(15000), "the search did not end");
            controller.devicesSearchEnded -= handler;
            return found.Task.Result;
        }

        private Tuple<DeviceInfo, LanConfiguratorCommBase.DEVICE_UPDATE_STATUS> upload(DeviceInfo devInfoOld, DeviceInfo devInfoNew)
        {
            var ended = new TaskCompletionSource<Tuple<DeviceInfo, LanConfiguratorCommBase.DEVICE_UPDATE_STATUS>>();
            // Only the new record and the status are kept; the new record is the one the
            // controller reports back after the job.
            LanConfiguratorController.deviceUpdateEndedHandler handler = (oldInfo, newInfo, status) => ended.TrySetResult(Tuple.Create(newInfo, status));
            controller.deviceUpdateEnded += handler;
            // UpdateDeviceConfigurations runs on a pool thread, so this thread can wait at most 20
            // s for deviceUpdateEnded, which is the only channel the result comes through.
            Task.Factory.StartNew(() => controller.UpdateDeviceConfigurations(devInfoOld, devInfoNew));
            Assert.True(ended.Task.Wait(20000), "the upload did not end");
            controller.deviceUpdateEnded -= handler;
            return ended.Task.Result;
        }

        [Fact]
        public void Search_FindsTheOldAndNewUnits()
        {
            Dictionary<string, DeviceInfo> devices = search();

            // SortedSet puts the keys in order, so the comparison does not depend on the order the
            // units answered in.
            Assert.Equal(new[] { "127.0.0.2", "127.0.0.3", "127.0.0.4", "127.0.0.5" }, new SortedSet<string>(devices.Keys));
            DeviceInfo old = devices["127.0.0.2"];
            Assert.Equal(DeviceType.FC10ETH_OLD, old.DeviceType);
            Assert.Equal("00:20:4A:00:00:02", old.MAC);
            Assert.Equal("1.5", old.FirmwareVer);
            Assert.Equal(5000, old.Port1.PortNumber);
            DeviceInfo fresh = devices["127.0.0.3"];
            Assert.Equal(DeviceType.FC10ETH_NEW, fresh.DeviceType);
            Assert.Equal("Line A", fresh.Name);
            Assert.Equal("00:20:4A:00:00:03", fresh.MAC);
            Assert.Equal("1.12", fresh.FirmwareVer);
            Assert.Equal(IPAddress.Parse("255.255.255.0"), fresh.Subnet);
            Assert.Equal(5001, fresh.Port1.PortNumber);
            Assert.Equal(Status.OK, fresh.DeviceStatus);
        }

        [Fact]
        public void Upload_ChangedSettings_EndsOkAndTheUnitHoldsThem()
        {
            Dictionary<string, DeviceInfo> devices = search();

            DeviceInfo old = devices["127.0.0.2"];
            // The copy is edited, and the searched record is passed as the prior state.
            DeviceInfo changedOld = old;
            changedOld.Subnet = IPAddress.Parse("255.255.0.0");
            changedOld.Port1.PortNumber = 5100;
            Assert.Equal(LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.OK, upload(old, changedOld).Item2);
            // The unit's own values are checked, not just the returned status, so a reported OK
            // without a real write would fail.
            OldUnit oldUnit = (OldUnit)units["127.0.0.2"];
            Assert.Equal(IPAddress.Parse("255.255.0.0"), oldUnit.Subnet);
            Assert.Equal(5100, oldUnit.Port1);

            DeviceInfo fresh = devices["127.0.0.3"];
            DeviceInfo changedFresh = fresh;
            changedFresh.Name = "Line Z";
            changedFresh.Subnet = IPAddress.Parse("255.0.0.0");
            changedFresh.Port1.PortNumber = 7001;
            Assert.Equal(LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.OK, upload(fresh, changedFresh).Item2);
            NewUnit newUnit = (NewUnit)units["127.0.0.3"];
            Assert.Equal("Line Z", newUnit.Name);
            Assert.Equal(IPAddress.Parse("255.0.0.0"), newUnit.Mask);
            Assert.Equal(7001, newUnit.TcpPort);

            // A serial setting alone is a change too.
            DeviceInfo faster = changedOld;
            faster.Port1.Speed = 19200;
            Assert.Equal(LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.OK, upload(changedOld, faster).Item2);
            // The expected value comes from the converter's code for 19200 rather than a
            // written-out byte, compared with byte 27 of the old unit's block.
            Assert.Equal(new LanConfiguratorCommOldDataConverter().dataPortSpeedToByteConverter(19200), oldUnit.Block[27]);
        }

        [Fact]
        public void Upload_NewIP_MovesTheUnitThatThenAnswersThere()
        {
            Dictionary<string, DeviceInfo> devices = search();

            DeviceInfo old = devices["127.0.0.2"];
            DeviceInfo movedOld = old;
            movedOld.IP = IPAddress.Parse("127.0.0.12");
            // The older unit at a new IP ends in plain OK; the host then finds it under
            // 127.0.0.12.
            Assert.Equal(LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.OK, upload(old, movedOld).Item2);
            Assert.Equal(IPAddress.Parse("127.0.0.12"), units["127.0.0.12"].IP);

            DeviceInfo fresh = devices["127.0.0.3"];
            DeviceInfo movedFresh = fresh;
            movedFresh.IP = IPAddress.Parse("127.0.0.13");
            Tuple<DeviceInfo, LanConfiguratorCommBase.DEVICE_UPDATE_STATUS> result = upload(fresh, movedFresh);
            // The newer unit at a new IP ends in OK_IP_CHANGED instead.
            Assert.Equal(LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.OK_IP_CHANGED, result.Item2);
            // The record comes from the unit's answers at its new address.
            Assert.Equal(IPAddress.Parse("127.0.0.13"), result.Item1.IP);
            // Its name is still "Line A", because only the IP changed.
            Assert.Equal("Line A", result.Item1.Name);
        }

        [Fact]
        public void Upload_NewMacToAnOldUnit_EndsOkMacChanged()
        {
            DeviceInfo old = search()["127.0.0.4"];
            DeviceInfo changed = old;
            changed.MAC = "00:20:4A:00:00:44";

            // A MAC change to the older unit has its own status, and the unit then holds the new
            // MAC.
            Assert.Equal(LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.OK_MAC_CHANGED, upload(old, changed).Item2);
            Assert.Equal("00:20:4A:00:00:44", ((OldUnit)units["127.0.0.4"]).MAC);
        }

        [Fact]
        public void Upload_ToASilentUnit_EndsInError()
        {
            DeviceInfo old = search()["127.0.0.4"];
            // The unit is silenced after the search has found it, so only the upload meets the
            // silence. The port must stay at 6000.
            units["127.0.0.4"].Condition = Condition.SILENT;
            DeviceInfo changed = old;
            changed.Port1.PortNumber = 6100;

            Assert.Equal(LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.ERROR, upload(old, changed).Item2);
            Assert.Equal(6000, ((OldUnit)units["127.0.0.4"]).Port1);

            // The other units' answers to a search started meanwhile don't confirm the upload.
            Task<Tuple<DeviceInfo, LanConfiguratorCommBase.DEVICE_UPDATE_STATUS>> uploading = Task.Factory.StartNew(() => upload(old, changed));
            // Gives the second upload time to start before a search makes the other units answer;
            // the upload must still end in ERROR.
            Thread.Sleep(500);
            search();
            // Result blocks until the background upload returns, and that upload is itself bounded
            // by its 20 s wait.
            Assert.Equal(LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.ERROR, uploading.Result.Item2);
        }

        [Fact]
        public void RequestDeviceInfo_AnswersForAFoundNewUnit_AndTimesOutForOneNotFound()
        {
            // The comm object is used without the controller and broadcasts to the same loopback
            // address.
            LanConfiguratorCommNew comm = new LanConfiguratorCommNew { BroadcastIP = "127.0.0.1" };
            var searched = new ManualResetEvent(false);
            comm.endDeviceSearch += sender => searched.Set();
            // A BlockingCollection queues the responses, so each one is taken in order with a
            // timeout.
            var answers = new BlockingCollection<Tuple<string, DeviceInfo, LanConfiguratorCommBase.DEVICE_INFO_REQUEST_STATUS>>();
            comm.deviceInfoResponse += (ipAddr, devInfo, status) => answers.Add(Tuple.Create(ipAddr, devInfo, status));
            Tuple<string, DeviceInfo, LanConfiguratorCommBase.DEVICE_INFO_REQUEST_STATUS> answer;
            try
            {
                comm.SearchDevices();
                Assert.True(searched.WaitOne(15000));

                // The unit answers the model query again, as it did in the search.
                comm.RequestDeviceInfo("127.0.0.3");
                // The wait is 10 s; TryTake returns false if no answer comes, and the assert then
                // fails.
                Assert.True(answers.TryTake(out answer, 10000));
                Assert.Equal(LanConfiguratorCommBase.DEVICE_INFO_REQUEST_STATUS.OK, answer.Item3);
                Assert.Equal("Line A", answer.Item2.Name);

                // A unit silent in the next search keeps its connection but has no entry.
                units["127.0.0.5"].Condition = Condition.SILENT;
                comm.SearchDevices();
                comm.RequestDeviceInfo("127.0.0.5");
                Assert.True(answers.TryTake(out answer, 10000));
                Assert.Equal(Tuple.Create("127.0.0.5", LanConfiguratorCommBase.DEVICE_INFO_REQUEST_STATUS.TIME_OUT), Tuple.Create(answer.Item1, answer.Item3));
            }
            finally
            {
                comm.CloseAllConnections();
            }
        }

        [Fact]
        public void FullNewUnit_RaisesNoFreeUdpSockets()
        {
            DeviceInfo fresh = search()["127.0.0.5"];
            // FULL is set after the search found the unit, so only the upload meets it.
            units["127.0.0.5"].Condition = Condition.FULL;
            var statusChanged = new TaskCompletionSource<Tuple<string, Status>>();
            // Attached before the upload, so the status change raised during or after it is
            // caught.
            controller.deviceStatusChanged += (ipAddr, status) => statusChanged.TrySetResult(Tuple.Create(ipAddr, status));
            DeviceInfo changed = fresh;
            changed.Name = "Line Y";

            Assert.Equal(LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.ERROR, upload(fresh, changed).Item2);
            // The upload ends in ERROR, and within 1 s the controller also reports
            // NO_FREE_UDP_SOCKETS for that address.
            Assert.True(statusChanged.Task.Wait(1000));
            Assert.Equal(Tuple.Create("127.0.0.5", Status.NO_FREE_UDP_SOCKETS), statusChanged.Task.Result);
        }
    }
}
