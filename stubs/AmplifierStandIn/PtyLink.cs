/*
 * Stand-in amplifier, the serial line: opens a pseudo-terminal, links its device end at a
 * /dev/ttyUSB* path (which Mono's SerialPort.GetPortNames lists) and answers every frame that
 * arrives with what the amplifier gives for it. Never touches /dev/ttyS*.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace AmplifierStandIn
{
    public sealed class PtyLink : IDisposable
    {
        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const short POLLIN = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd { public int fd; public short events; public short revents; }

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int poll(ref PollFd fds, uint count, int timeout);
        [DllImport("libc", SetLastError = true)] private static extern int symlink(string target, string path);
        [DllImport("libc", SetLastError = true)] private static extern int unlink(string path);

        private readonly int _master;
        private readonly int _slave;
        private readonly Thread _thread;
        private volatile bool _running = true;

        public string Path { get; }
        public Amplifier Device { get; }

        public PtyLink(string path, Amplifier device)
        {
            if (path.StartsWith("/dev/ttyS"))
                throw new ArgumentException("The stand-in never uses /dev/ttyS*: " + path);
            Path = path;
            Device = device;
            _master = posix_openpt(O_RDWR | O_NOCTTY);
            if (_master < 0 || grantpt(_master) != 0 || unlockpt(_master) != 0)
                throw new InvalidOperationException("No pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            string slaveName = Marshal.PtrToStringAnsi(ptsname(_master));
            // Holding the device end open keeps the line up while the program closes and reopens it.
            _slave = open(slaveName, O_RDWR | O_NOCTTY);
            unlink(path);
            if (symlink(slaveName, path) != 0)
                throw new InvalidOperationException("Cannot link " + path + ": errno " + Marshal.GetLastWin32Error());
            _thread = new Thread(Serve) { IsBackground = true, Name = "StandIn " + path };
            _thread.Start();
        }

        /// <summary>
        /// Each frame arrives in one piece, since the drivers write a whole frame at once, and is
        /// answered at once: the driver reads what has arrived after its sleeptime.
        /// </summary>
        private void Serve()
        {
            byte[] buffer = new byte[512];
            while (_running)
            {
                PollFd fds = new PollFd { fd = _master, events = POLLIN };
                if (poll(ref fds, 1, 100) <= 0 || (fds.revents & POLLIN) == 0)
                    continue;
                int count = (int)read(_master, buffer, (IntPtr)buffer.Length);
                if (count <= 0)
                    continue;
                byte[] frame = new byte[count];
                Array.Copy(buffer, frame, count);
                byte[] answer;
                lock (Device)
                    answer = Device.Answer(frame);
                if (answer != null && answer.Length > 0)
                    write(_master, answer, (IntPtr)answer.Length);
            }
        }

        public void Dispose()
        {
            _running = false;
            _thread.Join();
            unlink(Path);
            close(_slave);
            close(_master);
        }
    }
}
