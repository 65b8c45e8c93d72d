using System;
using AmplifierStandIn;

namespace EDFA_GUI.Tests
{
    /// <summary>
    /// A stand-in whose answer to one request is cut to Length bytes, as a device's error frame or
    /// a reply only partly arrived would be; a Length of 0 leaves every answer whole.
    /// </summary>
    sealed class ShortReply : Amplifier
    {
        private readonly Amplifier _device;
        private readonly int _index;
        private readonly byte _request;
        public int Length;

        public ShortReply(string family, int index, byte request, int length)
        {
            _device = Create(family);
            _index = index;
            _request = request;
            Length = length;
        }

        public override byte[] Answer(byte[] frame)
        {
            byte[] answer = _device.Answer(frame);
            if (Length > 0 && answer != null && frame[_index] == _request)
                Array.Resize(ref answer, Length);
            return answer;
        }
    }
}
