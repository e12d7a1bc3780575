// Stand-in for the game's chat server: a socket.io relay for the events the client's FChat emits
// (login, channel, chatmsg, guildchat, eventspell) and listens to (joined, messageserver, message,
// guildMessage, guildMessageOld, joinguild, noguild, eventspell_msg). Not the real chat server.
// Start: node stubs/ChatServer/server.js 5081   (binds 127.0.0.1)
// Every payload is {data: {message, senderName[, room]}} (guildMessageOld: {data: [{message, senderName}]}),
// the shape FChat reads from the packet's second element.
const http = require("http");
const { Server } = require("socket.io");

const port = parseInt(process.argv[2] || "5081", 10);
const httpServer = http.createServer();
const io = new Server(httpServer, { cors: { origin: "*" } });
const guildHistory = new Map(); // guild id -> last messages
const SERVER = "Server";

function msg(message, senderName, room) {
	const data = { message: message, senderName: senderName };
	if (room !== undefined) data.room = String(room);
	return { data: data };
}

io.on("connection", (socket) => {
	const user = { name: "guest", userid: "0", gid: "0", channel: 1 };

	socket.on("login", (d) => {
		d = d || {};
		user.name = String(d.name || "guest");
		user.userid = String(d.userid || "0");
		user.gid = String(d.gid || "0");
		socket.join("ch" + user.channel);
		socket.emit("joined", msg("joined", SERVER, user.channel));
		socket.emit("messageserver", msg("Welcome " + user.name + ", you are in channel " + user.channel, SERVER, user.channel));
		if (user.gid !== "0" && user.gid !== "") {
			socket.join("guild" + user.gid);
			socket.emit("joinguild", msg("Joined guild chat", SERVER));
			socket.emit("guildMessageOld", { data: guildHistory.get(user.gid) || [] });
		}
	});

	socket.on("channel", (d) => {
		const to = parseInt((d && d.to) || "", 10);
		if (!(to >= 1 && to <= 10)) {
			socket.emit("messageserver", msg("Allowed channel numbers [1-10]", SERVER, user.channel));
			return;
		}
		socket.leave("ch" + user.channel);
		user.channel = to;
		socket.join("ch" + to);
		socket.emit("messageserver", msg("You are now in channel " + to, SERVER, to));
	});

	socket.on("chatmsg", (d) => {
		const text = String((d && d.msg) || "");
		if (text.length === 0) return;
		io.to("ch" + user.channel).emit("message", msg(text, user.name));
	});

	socket.on("guildchat", (d) => {
		const text = String((d && d.msg) || "");
		if (user.gid === "0" || user.gid === "") {
			socket.emit("noguild", msg("You are not in a guild", SERVER));
			return;
		}
		if (text.length === 0) return;
		const list = guildHistory.get(user.gid) || [];
		list.push({ message: text, senderName: user.name });
		if (list.length > 30) list.shift();
		guildHistory.set(user.gid, list);
		io.to("guild" + user.gid).emit("guildMessage", msg(text, user.name));
	});

	socket.on("eventspell", (d) => {
		d = d || {};
		io.emit("eventspell_msg", msg(String(d.msg || ""), String(d.userName || user.name)));
	});
});

httpServer.listen(port, "127.0.0.1", () => console.log("chat stand-in listening on 127.0.0.1:" + port));
