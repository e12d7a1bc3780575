// Stand-in for the BestHTTP plug-in's Socket.IO client (BestHTTP.SocketIO): SocketManager, Socket and Packet,
// handing on to the NuGet package SocketIOClient; every event is delivered on the frame loop (plain stand-in)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Client = SocketIOClient.SocketIO;

namespace BestHTTP.SocketIO
{
	public enum SocketIOEventTypes { Connect = 0, Disconnect = 1, Error = 4 }

	public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

	public class SocketOptions
	{
		public bool AutoConnect = true;
	}

	// One received message; ToString() is its JSON array text: ["event", arg1, ...].
	public class Packet
	{
		readonly string payload;
		internal Packet(string payload) { this.payload = payload; }
		public override string ToString() { return payload; }
	}

	public class SocketManager
	{
		public Socket Socket { get; private set; }
		internal readonly Client client;
		internal volatile bool closed;
		int opening; // 1 while Open's connect is counted as pending work
		// EngineLoop.Reset closes every manager still open.
		static readonly List<SocketManager> open = new List<SocketManager>();
		static SocketManager() { EngineLoop.Resetting += () => { lock (open) foreach (var m in open.ToArray()) m.Close(); }; }

		public SocketManager(Uri uri, SocketOptions options)
		{
			// BestHTTP takes the address with the Socket.IO path; SocketIOClient takes the server and the path apart.
			client = new Client(new Uri(uri.GetLeftPart(UriPartial.Authority)), new SocketIOClient.SocketIOOptions {
				Path = uri.AbsolutePath.TrimEnd('/'),
				Reconnection = true,
			});
			Socket = new Socket(this);
			client.OnConnected += (s, e) => { Socket.Raise(SocketIOEventTypes.Connect, null); OpenDone(); };
			client.OnDisconnected += (s, reason) => Socket.Raise(SocketIOEventTypes.Disconnect, null);
			client.OnError += (s, err) => Socket.Raise(SocketIOEventTypes.Error, err);
			client.OnReconnectError += (s, ex) => { Socket.Raise(SocketIOEventTypes.Error, ex.Message); OpenDone(); };
			client.OnAny((name, ctx) => { Socket.Raise(name, ctx.RawText); return Task.CompletedTask; });
		}

		// Connects in the background (retrying as the plug-in does); pending work until the first connect or failure.
		public void Open()
		{
			closed = false;
			lock (open) open.Add(this);
			if (Interlocked.Exchange(ref opening, 1) == 0) EngineLoop.BeginWork();
			client.ConnectAsync().ContinueWith(t => {
				if (t.IsFaulted) Socket.Raise(SocketIOEventTypes.Error, t.Exception.GetBaseException().Message);
				OpenDone();
			});
		}

		void OpenDone() { if (Interlocked.Exchange(ref opening, 0) == 1) EngineLoop.EndWork(); }

		// Events stop at once; the connection is closed in the background.
		public void Close()
		{
			closed = true;
			lock (open) open.Remove(this);
			client.DisconnectAsync().ContinueWith(t => client.Dispose());
			OpenDone();
		}
	}

	public class Socket
	{
		public SocketManager Manager { get; private set; }
		readonly Dictionary<string, List<SocketIOCallback>> handlers = new Dictionary<string, List<SocketIOCallback>>();

		internal Socket(SocketManager manager) { Manager = manager; }

		public void On(SocketIOEventTypes type, SocketIOCallback callback) { On(type.ToString().ToLowerInvariant(), callback); }

		public void On(string eventName, SocketIOCallback callback)
		{
			lock (handlers) {
				if (!handlers.TryGetValue(eventName, out var list)) handlers[eventName] = list = new List<SocketIOCallback>();
				list.Add(callback);
			}
		}

		// A failed send (not connected) is dropped, as the plug-in drops it.
		public Socket Emit(string eventName, params object[] args)
		{
			if (Manager.client.Connected) Manager.client.EmitAsync(eventName, args).ContinueWith(t => { var e = t.Exception; });
			return this;
		}

		// A built-in event (connect, disconnect, error) carries at most an error text.
		internal void Raise(SocketIOEventTypes type, string errorText)
		{
			Raise(type.ToString().ToLowerInvariant(), errorText == null ? "[]" : JsonSerializer.Serialize(new[] { errorText }));
		}

		// rawText is the received message as a JSON array, ["event", arg1, ...]: the packet's text.
		internal void Raise(string eventName, string rawText)
		{
			if (Manager.closed) return;
			EngineLoop.Post(() => {
				List<SocketIOCallback> list;
				lock (handlers) {
					if (Manager.closed || !handlers.TryGetValue(eventName, out list)) return;
					list = list.ToList();
				}
				var packet = new Packet(rawText);
				foreach (var cb in list) cb(this, packet);
			});
		}
	}
}
