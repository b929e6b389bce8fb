/*
 * Integration tests that drive cVelriDor over HTTP against a cRecurringService loaded from a
 * temporary XML file. ServiceFixture writes the data, starts the service on a free loopback port
 * and stops it on dispose. xUnit creates the fixture once for ServiceTests and shares it, while
 * each test gets a fresh cVelriDor pointed at the fixture's URL. Because the service and its data
 * are shared, the test that posts schedules uses its own client, C3. That keeps the reads over C1
 * and C2 seeing the same records whatever order tests run in.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using RecurringService;
using VelriDor;
using Xunit;

namespace VelriDor.Tests
{
    /// <summary>
    /// Starts the stand-in of the recurring-billing service on a free loopback port, with the
    /// schedules and charges below.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Client C1 owns 11 (site 5, active), 12 (site 5, inactive) and 13 (site 6, check 9), and
        /// C2 owns 21. Charges 31 and 32 are on card 7 for schedule 11. Charge 33 is on card 8 for
        /// C2's schedule 21, and 41 is a check charge for schedule 13.
        /// </summary>
        const string Data = @"<data>
  <tblRecurring><recurid>11</recurid><clientid>C1</clientid><siteid>5</siteid><cardnumber>4111XXXX1111</cardnumber><lastname>Moss</lastname><rebillday>3</rebillday><active>Y</active><startmmyy>0725</startmmyy></tblRecurring>
  <tblRecurring><recurid>12</recurid><clientid>C1</clientid><siteid>5</siteid><cardnumber>5500XXXX0004</cardnumber><lastname>Hale</lastname><rebillday>3</rebillday><active>N</active><startmmyy>0625</startmmyy></tblRecurring>
  <tblRecurring><recurid>13</recurid><clientid>C1</clientid><siteid>6</siteid><lastname>Reyes &amp; Co</lastname><active>Y</active><checkid>9</checkid></tblRecurring>
  <tblRecurring><recurid>21</recurid><clientid>C2</clientid><siteid>5</siteid><active>Y</active></tblRecurring>
  <tblRecurTrans><recurid>11</recurid><id>31</id><amount>19.99</amount><approved>Y</approved><cardid>7</cardid></tblRecurTrans>
  <tblRecurTrans><recurid>11</recurid><id>32</id><amount>19.99</amount><approved>N</approved><cardid>7</cardid></tblRecurTrans>
  <tblRecurTrans><recurid>21</recurid><id>33</id><amount>5.00</amount><approved>Y</approved><cardid>8</cardid></tblRecurTrans>
  <tblRecurTrans><recurid>13</recurid><id>41</id><amount>45.00</amount><approved>Y</approved><checkid>9</checkid></tblRecurTrans>
</data>";

        public readonly string Url;
        readonly cRecurringService service;

        public ServiceFixture()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, Data);
            service = new cRecurringService(file);
            int port = FreePort();
            service.Start(port);
            Url = "http://127.0.0.1:" + port;
        }

        /// <summary>
        /// Binds port 0 so the operating system picks an unused loopback port, then releases it and
        /// returns the number. The fixture then starts the service on it, and NothingListening uses
        /// one where nothing else binds.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            service.Stop();
        }
    }

    public class ServiceTests : IClassFixture<ServiceFixture>
    {
        readonly cVelriDor velridor;

        public ServiceTests(ServiceFixture fixture)
        {
            // xUnit builds a new test class instance per test, so a change to StatsURL or Debug in
            // one test never carries into another.
            velridor = new cVelriDor { StatsURL = fixture.Url };
        }

        static cGetRecurringRequest Search(string client, string active)
        {
            return new cGetRecurringRequest("", "user", client, "secret", "", "", "", active, "", "");
        }

        [Fact]
        public void GetRecurring_FiltersReachesInactiveWithAllAndCountsWithMaxRecordsZero()
        {
            // Lower-case y is accepted. Among C1's site-5 schedules, 12 is inactive and 13 is at
            // site 6, so only 11 matches. Its start date 0725 comes back widened by rebill day 3.
            cGetRecurringRequest request = Search("C1", "y");
            request.SiteID = "5";
            cGetRecurringReply active = velridor.GetRecurring(request);
            Assert.Equal("Success", active.Response);
            Assert.Equal(new[] { "11" }, active.TbleRecurrings.Select(r => r.RecurId));
            Assert.Equal("070325", active.TbleRecurrings[0].StartMMYY);

            // ALL switches to the GetRecurringAll endpoint and drops the active filter. That adds
            // inactive 12, while the site filter still excludes 13.
            request.Active = "ALL";
            cGetRecurringReply all = velridor.GetRecurring(request);
            Assert.EndsWith("/recurring/recurring.asmx/GetRecurringAll", all.ResponseUrl);
            Assert.Equal(new[] { "11", "12" }, all.TbleRecurrings.Select(r => r.RecurId));
            Assert.Equal("Hale", all.TbleRecurrings[1].LastName);

            request = Search("C1", "ALL");
            // Only 11's card number starts with 4111; 12's starts with 5500, and 13 has no card
            // number.
            request.First4Digits = "4111";
            Assert.Equal(new[] { "11" }, velridor.GetRecurring(request).TbleRecurrings.Select(r => r.RecurId));

            request = Search("C1", "ALL");
            // MaxRecords 0 returns no records, but the count covers all three C1 schedules (11, 12
            // and 13) across both sites.
            request.MaxRecords = 0;
            cGetRecurringReply counted = velridor.GetRecurring(request);
            Assert.Empty(counted.TbleRecurrings);
            Assert.Equal(3, counted.count);
        }

        [Fact]
        public void GetSingleRecurringRecord_ReadsTheClientsScheduleOnly()
        {
            // The ampersand entity in the data comes back as Reyes & Co, and the check id of this
            // check schedule is read as well.
            cGetSingleRecurringRecordReply reply = velridor.GetSingleRecurringRecord(new cGetSingleRecurringRecordRequest("13", "user", "C1", "secret", ""));
            Assert.Equal(1, reply.count);
            Assert.Equal("Reyes & Co", reply.recurring.LastName);
            Assert.Equal("9", reply.recurring.CheckId);

            // Schedule 21 exists but belongs to C2. A lookup under C1 therefore succeeds with a
            // count of 0 rather than failing.
            cGetSingleRecurringRecordReply other = velridor.GetSingleRecurringRecord(new cGetSingleRecurringRecordRequest("21", "user", "C1", "secret", ""));
            Assert.Equal("Success", other.Response);
            Assert.Equal(0, other.count);
        }

        [Fact]
        public void GetRecurTrans_ListsTheClientsCardChargesByCardAndApproval()
        {
            // Charge 33 belongs to C2 and 41 is a check charge, so only 31 and 32 are C1's card
            // charges.
            cGetRecurTransReply all = velridor.GetRecurTrans(new cGetRecurTransRequest("", "user", "C1", "secret", "", "", "", ""));
            Assert.Equal(new[] { "31", "32" }, all.TblRecurringTransactions.Select(t => t.Id));

            // Card 7 with approval Y leaves only 31, since 32 is marked N. The charge also carries
            // its schedule id, 11.
            cGetRecurTransReply approved = velridor.GetRecurTrans(new cGetRecurTransRequest("", "user", "C1", "secret", "", "7", "", "Y"));
            Assert.Equal(new[] { "31" }, approved.TblRecurringTransactions.Select(t => t.Id));
            Assert.Equal("19.99", approved.TblRecurringTransactions[0].Amount);
            Assert.Equal("11", approved.TblRecurringTransactions[0].RecurId);
        }

        [Fact]
        public void GetRecurCheckTrans_ListsTheClientsCheckCharges()
        {
            // Check 9 finds only 41, the check charge on schedule 13.
            cGetRecurCheckTransReply reply = velridor.GetRecurCheckTrans(new cGetRecurCheckTransRequest("", "user", "C1", "secret", "", "9", "", ""));
            Assert.Equal(new[] { "41" }, reply.TblRecurringCheckTransactions.Select(t => t.Id));
            Assert.Equal("45.00", reply.TblRecurringCheckTransactions[0].Amount);
            Assert.Equal("9", reply.TblRecurringCheckTransactions[0].CheckId);
        }

        [Fact]
        public void PostRecurring_CreatesThenUpdatesASchedule()
        {
            // Client C3 has no schedules in Data, so Single below can assume this post made the
            // only one.
            cPostRecurringRequest post = new cPostRecurringRequest("", "user", "C3", "secret", "5", "7", "", "24.50", "12", "0127", "0929", "Y", "", "M", "", "9", "INV-1", "new@example.com");
            Assert.Equal("Success", velridor.PostRecurring(post).Response);
            cTblRecurring created = velridor.GetRecurring(Search("C3", "ALL")).TbleRecurrings.Single();
            Assert.Equal("010927", created.StartMMYY);
            Assert.Equal("24.50", created.RebillAmt);

            // The update sets only a few fields. The Email read back later shows that unset fields
            // keep their stored values. StartMonthYear 0926 with RebillDay 5 is stored as 090526.
            cPostRecurringRequest update = new cPostRecurringRequest { RecurID = created.RecurId, UserName = "user", ClientID = "C3", Password = "secret", RebillAmt = "30.00", StartMonthYear = "0926", RebillDay = "5" };
            cPostRecurringReply updated = velridor.PostRecurring(update);
            Assert.Contains(created.RecurId, updated.Description);
            cTblRecurring read = velridor.GetSingleRecurringRecord(new cGetSingleRecurringRecordRequest(created.RecurId, "user", "C3", "secret", "")).recurring;
            Assert.Equal("30.00", read.RebillAmt);
            Assert.Equal("090526", read.StartMMYY);
            Assert.Equal("new@example.com", read.Email);

            // The same record id under another client is refused, so an update is tied to the
            // client that owns the schedule.
            update.ClientID = "C1";
            Assert.Equal("Error", velridor.PostRecurring(update).Response);
        }

        [Fact]
        public void BlankPassword_TheServicesErrorReachesTheReply()
        {
            // With a blank password, the reply carries Response Error, ResponseCode 2 and a
            // description naming the password. No records are parsed.
            cGetRecurringReply reply = velridor.GetRecurring(new cGetRecurringRequest("", "user", "C1", "", "", "", "", "Y", "", ""));
            Assert.Equal("Error", reply.Response);
            Assert.Equal("2", reply.ResponseCode);
            Assert.Contains("password", reply.Description);
            Assert.Empty(reply.TbleRecurrings);
        }

        [Fact]
        public void Http404_IsAnErrorWithTheBodyAsDescription()
        {
            // Adding a path to StatsURL makes every request miss. The method path is appended
            // after it, and the 404 body, which quotes that full path, becomes the Description.
            velridor.StatsURL = velridor.StatsURL + "/elsewhere";
            cGetRecurTransReply reply = velridor.GetRecurTrans(new cGetRecurTransRequest("", "user", "C1", "secret", "", "", "", ""));
            Assert.Equal("Error", reply.Response);
            Assert.Equal("2", reply.ResponseCode);
            Assert.Contains("/elsewhere/recurring/recurring.asmx/GetRecurTrans", reply.Description);
        }

        [Fact]
        public void NothingListening_IsAnError()
        {
            // A port just released by FreePort has nothing listening. The connection fails, and
            // the reply still comes back as an error instead of an exception.
            velridor.StatsURL = "http://127.0.0.1:" + ServiceFixture.FreePort();
            cPostRecurringReply reply = velridor.PostRecurring(new cPostRecurringRequest(), 5);
            Assert.Equal("Error", reply.Response);
            Assert.Equal("2", reply.ResponseCode);
            Assert.NotEqual("", reply.Description);
        }

        [Fact]
        public void Debug_FillsSendDataAndRecvData()
        {
            cGetSingleRecurringRecordRequest request = new cGetSingleRecurringRecordRequest("11", "user", "C1", "secret", "");
            // With Debug off, RecvData stays empty.
            Assert.Equal("", velridor.GetSingleRecurringRecord(request).RecvData);
            velridor.Debug = true;
            cGetSingleRecurringRecordReply reply = velridor.GetSingleRecurringRecord(request);
            // With Debug on, SendData is exactly the serialized request and RecvData holds the raw
            // reply, datablock included.
            Assert.Equal(request.Serialize(), reply.SendData);
            Assert.Contains("<datablock><tblRecurring>", reply.RecvData);
        }
    }
}
