// Stand-in for the MT4 expert, the MQL4 program that carries out the panel's commands inside
// MT4: it binds where the panel pushes its codes and prints each code it receives on a line of
// its own. It carries out nothing.
using System;
using System.Text;
using zmq;

internal static unsafe class Expert
{
	private const string Endpoint = "tcp://127.0.0.1:5555";

	private static int Main()
	{
		socket_t* socket = libzmq.zmq_socket(libzmq.zmq_ctx_new(), libzmq.PULL);
		if (libzmq.zmq_bind(socket, Endpoint) != 0)
		{
			Console.Error.WriteLine("Cannot bind " + Endpoint);
			return 1;
		}
		byte[] buffer = new byte[256];
		while (true)
		{
			int length = libzmq.zmq_recv(socket, buffer, (UIntPtr)buffer.Length, 0);
			if (length >= 0)
			{
				Console.WriteLine(Encoding.ASCII.GetString(buffer, 0, Math.Min(length, buffer.Length)));
			}
		}
	}
}
