using System;

namespace NMSSSV
{
    // The float kin of the wrappers in NmssSv.cs: the value is kept as its 32-bit pattern.
    public class NmssSvFloat
    {
        long m_handle;
        public NmssSvFloat(float value = 0f)
        {
            m_handle = CNmssSvWrapper.ctsvar(3/*INT32*/);
            Set(value);
        }

        ~NmssSvFloat()
        {
            CNmssSvWrapper.rlsvar(m_handle);
        }

        public float Get()
        {
            return BitConverter.Int32BitsToSingle((int)CNmssSvWrapper.getnvl(m_handle));
        }

        public bool Set(float value)
        {
            return CNmssSvWrapper.setnvl(m_handle, BitConverter.SingleToInt32Bits(value));
        }
    }
}
