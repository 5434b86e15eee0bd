// Stand-in for cppzmq, the C++ binding of ZeroMQ that the panel was built with. context_t and
// socket_t are opaque: pointers to them are libzmq's own handles. The calls below are handed on
// to Debian's libzmq5 (libzmq.so.5); nothing here does any messaging of its own.
using System;
using System.Runtime.InteropServices;

namespace zmq
{
	public struct context_t
	{
	}

	public struct socket_t
	{
	}

	public static unsafe class libzmq
	{
		public const int PULL = 7;

		public const int PUSH = 8;

		public const int LINGER = 17;

		public const int RCVTIMEO = 27;

		public const int DONTWAIT = 1;

		[DllImport("libzmq.so.5")]
		public static extern context_t* zmq_ctx_new();

		[DllImport("libzmq.so.5")]
		public static extern int zmq_ctx_term(context_t* context);

		[DllImport("libzmq.so.5")]
		public static extern socket_t* zmq_socket(context_t* context, int type);

		[DllImport("libzmq.so.5")]
		public static extern int zmq_setsockopt(socket_t* socket, int option, ref int value, UIntPtr size);

		[DllImport("libzmq.so.5")]
		public static extern int zmq_bind(socket_t* socket, string endpoint);

		[DllImport("libzmq.so.5")]
		public static extern int zmq_connect(socket_t* socket, string endpoint);

		[DllImport("libzmq.so.5")]
		public static extern int zmq_send(socket_t* socket, byte[] buffer, UIntPtr length, int flags);

		[DllImport("libzmq.so.5")]
		public static extern int zmq_recv(socket_t* socket, byte[] buffer, UIntPtr length, int flags);

		[DllImport("libzmq.so.5")]
		public static extern int zmq_close(socket_t* socket);
	}
}
