/*
 * Drives the events provider against a fake that acts as both the connection point container and
 * the connection point. It checks that every added handler is advised as its own sink under the
 * event interface's GUID, and that a sink calls only its own handler. It also checks that removing
 * a handler, or disposing the provider, unadvises the matching sinks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using LordeTro;
using Xunit;

namespace ExaTrans.Tests.Parts
{
    public class EventProviderTests
    {
        /// <summary>
        /// FindConnectionPoint returns the fake itself and records the interface id it was asked
        /// for. Cookies count up from 1, and Unadvise asserts the cookie was still registered, so
        /// an unadvise that is repeated or unknown fails the test.
        /// </summary>
        private class FakeConnectionPoint : IConnectionPoint, IConnectionPointContainer
        {
            public readonly Dictionary<int, object> Sinks = new Dictionary<int, object>();
            public Guid Riid;
            private int next;

            public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) { Riid = riid; ppCP = this; }
            public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotImplementedException(); }
            public void Advise(object pUnkSink, out int pdwCookie) { pdwCookie = ++next; Sinks.Add(pdwCookie, pUnkSink); }
            public void Unadvise(int dwCookie) { Assert.True(Sinks.Remove(dwCookie)); }
            public void GetConnectionInterface(out Guid pIID) { throw new NotImplementedException(); }
            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { throw new NotImplementedException(); }
            public void EnumConnections(out IEnumConnections ppEnum) { throw new NotImplementedException(); }
        }

        [Fact]
        public void AdvisesOneSinkPerHandlerAndUnadvisesThem()
        {
            var point = new FakeConnectionPoint();
            var provider = new _DGalvavikMMCEvents_EventProvider(point);
            int plays = 0, stops = 0;
            _DGalvavikMMCEvents_OnPlayEventHandler onPlay = () => plays++;
            provider.add_OnPlay(onPlay);
            provider.add_OnStop(() => stops++);

            Assert.Equal(typeof(_DGalvavikMMCEvents).GUID, point.Riid);
            Assert.Equal(2, point.Sinks.Count);
            // OnPlay is called on every sink, including the one advised for the stop handler;
            // plays reaching 1 while stops stays 0 shows each sink calls only the handler it was
            // advised for.
            foreach (_DGalvavikMMCEvents sink in point.Sinks.Values)
                sink.OnPlay();
            Assert.Equal(1, plays);
            Assert.Equal(0, stops);

            provider.remove_OnPlay(onPlay);
            Assert.Single(point.Sinks);
            provider.Dispose();
            Assert.Empty(point.Sinks);
        }
    }
}
