/*
 * Wraps single bool, byte, short, int and long values in handles made by CNmssSvWrapper, so each
 * value is read and written through the wrapper rather than through a plain field. Each
 * constructor gets a handle from ctsvar with a type code and then writes the start value through
 * setnvl. Reads go through getnvl, and the integer types change the held value in place with nvlad
 * and nvlsu. The handle is given back through rlsvar, either by the finalizer or by an explicit
 * release call, and the capitalised methods only forward to their lowercase twins.
 */
using UnityEngine;

namespace NMSSSV
{
    // this sample shows how to use the security binding for .Net

    public class NmssSvBool
    {
        /// <summary>
        /// Handle for the wrapper-side value; every read and write on this object passes it to
        /// CNmssSvWrapper.
        /// </summary>
        long m_handle;
        bool m_bValue;
        public NmssSvBool(bool value = false)
        {
            // The handle has to exist before set runs, so that the start value can be stored into
            // it.
            m_handle = CNmssSvWrapper.ctsvar(1/*BOOL*/);
            set(value);
        }

        /// <summary>
        /// Runs only if release has not been called, so a handle that was never released is still
        /// given back when the object is collected.
        /// </summary>
        ~NmssSvBool()
        {
            CNmssSvWrapper.rlsvar(m_handle);
        }

        public bool get()
        {
            // Any nonzero byte reads as true, so 1 and 255 both give true and only 0 gives false.
            byte ret = (byte)CNmssSvWrapper.getnvl(m_handle);
            return ret == 0 ? false : true;
        }

        public bool set(bool value)
        {
            byte bValue = (byte)(value == false ? 0 : 1);
            return CNmssSvWrapper.setnvl(m_handle, bValue);
        }

        public bool Get()
        {
            return get();
        }

        public bool Set(bool value)
        {
            return set(value);
        }

        public void release()
        {
            // Calling SuppressFinalize after rlsvar keeps the finalizer from passing the same
            // handle to rlsvar a second time.
            CNmssSvWrapper.rlsvar(m_handle);
            System.GC.SuppressFinalize(this);
        }
    }

    public class NmssSvByte
    {
        long m_handle;
        byte m_value;
        public NmssSvByte(byte value = 0)
        {
            m_handle = CNmssSvWrapper.ctsvar(1/*INT8*/);
            set(value);
        }

        ~NmssSvByte()
        {
            CNmssSvWrapper.rlsvar(m_handle);
        }

        public byte get()
        {
            return (byte)CNmssSvWrapper.getnvl(m_handle);
        }

        public bool set(byte value)
        {
            return CNmssSvWrapper.setnvl(m_handle, value);
        }

        public bool add(byte value)
        {
            // Returns the wrapper's bool result unchanged; the new value lives on the wrapper
            // side, so read it back with get to see it.
            return CNmssSvWrapper.nvlad(m_handle, value);
        }

        public bool sub(byte value)
        {
            return CNmssSvWrapper.nvlsu(m_handle, value);
        }

        public byte Get()
        {
            return get();
        }

        public bool Set(byte value)
        {
            return set(value);
        }

        public bool Add(byte value)
        {
            return add(value);
        }

        public bool Sub(byte value)
        {
            return sub(value);
        }

        public void release()
        {
            CNmssSvWrapper.rlsvar(m_handle);
            System.GC.SuppressFinalize(this);
        }
    }

    public class NmssSvShort
    {
        long m_handle;
        short m_value;
        public NmssSvShort(short value = 0)
        {
            // The type code given to ctsvar picks the wrapper-side width; this class passes 2,
            // where the int class passes 3 and the long class passes 5.
            m_handle = CNmssSvWrapper.ctsvar(2/*INT16*/);
            set(value);
        }
        ~NmssSvShort()
        {
            CNmssSvWrapper.rlsvar(m_handle);
        }

        public short get()
        {
            return (short)CNmssSvWrapper.getnvl(m_handle);
        }

        public bool set(short value)
        {
            return CNmssSvWrapper.setnvl(m_handle, value);
        }

        public bool add(short value)
        {
            return CNmssSvWrapper.nvlad(m_handle, value);
        }

        public bool sub(short value)
        {
            return CNmssSvWrapper.nvlsu(m_handle, value);
        }

        public short Get()
        {
            return get();
        }

        public bool Set(short value)
        {
            return set(value);
        }

        public bool Add(short value)
        {
            return add(value);
        }

        public bool Sub(short value)
        {
            return sub(value);
        }

        public void release()
        {
            CNmssSvWrapper.rlsvar(m_handle);
            System.GC.SuppressFinalize(this);
        }
    }

    public class NmssSvInt
    {
        long m_handle;
        int m_value;
        public NmssSvInt(int value = 0)
        {
            m_handle = CNmssSvWrapper.ctsvar(3/*INT32*/);
            set(value);
        }

        ~NmssSvInt()
        {
            CNmssSvWrapper.rlsvar(m_handle);
        }

        public int get()
        {
            return (int)CNmssSvWrapper.getnvl(m_handle);
        }

        public bool set(int value)
        {
            return CNmssSvWrapper.setnvl(m_handle, value);
        }

        public bool add(int value)
        {
            return CNmssSvWrapper.nvlad(m_handle, value);
        }

        public bool sub(int value)
        {
            return CNmssSvWrapper.nvlsu(m_handle, value);
        }

        public int Get()
        {
            return get();
        }

        public bool Set(int value)
        {
            return set(value);
        }

        public bool Add(int value)
        {
            return add(value);
        }

        public bool Sub(int value)
        {
            return sub(value);
        }

        public void release()
        {
            CNmssSvWrapper.rlsvar(m_handle);
            System.GC.SuppressFinalize(this);
        }
    }

    public class NmssSvLong
    {
        long m_handle;
        long m_value;
        public NmssSvLong(long value = 0)
        {
            m_handle = CNmssSvWrapper.ctsvar(5/*INT64*/);
            set(value);
        }

        ~NmssSvLong()
        {
            CNmssSvWrapper.rlsvar(m_handle);
        }

        public long get()
        {
            // Each call makes a fresh read through the wrapper, so two calls can return different
            // values if add or sub ran between them.
            return (long)CNmssSvWrapper.getnvl(m_handle);
        }

        public bool set(long value)
        {
            return CNmssSvWrapper.setnvl(m_handle, value);
        }

        public bool add(long value)
        {
            return CNmssSvWrapper.nvlad(m_handle, value);
        }

        public bool sub(long value)
        {
            return CNmssSvWrapper.nvlsu(m_handle, value);
        }

        public long Get()
        {
            return get();
        }

        public bool Set(long value)
        {
            return set(value);
        }

        public bool Add(long value)
        {
            return add(value);
        }

        public bool Sub(long value)
        {
            return sub(value);
        }

        public void release()
        {
            // Call release once when the value is no longer needed; it frees the handle at a known
            // point instead of waiting for garbage collection.
            CNmssSvWrapper.rlsvar(m_handle);
            System.GC.SuppressFinalize(this);
        }
    }
}
