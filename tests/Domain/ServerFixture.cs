/*
 * xUnit shares one instance per test class through IClassFixture, so one StandInServer serves all
 * tests of a class and is disposed after them. NewClient builds a REST client aimed at the
 * server's CBServer path. LoggedInClient also logs that client in as the demo user and discards
 * the returned user id.
 */
using System;
using CBServer;
using Domain;
using Models;

namespace Tests.Domain
{
    /// <summary>
    /// Starts the CB server stand-in on a free port for the tests of one class
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public StandInServer Server { get; private set; }

        public ServerFixture()
        {
            Server = new StandInServer();
            Server.Start();
        }

        public CBRestRequestManager NewClient()
        {
            return new CBRestRequestManager(new UserData()) { ServerAddress = Server.BaseAddress + "CBServer" };
        }

        public CBRestRequestManager LoggedInClient()
        {
            var client = NewClient();
            Guid userId;
            client.Login("demo", "demo", "WordAddIn", "CB Word Add-in", out userId);
            return client;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
