/*
 * Reads and writes primitive values at a moving cursor in a fixed-size byte array, in
 * BitConverter's machine byte order. Every read or write advances the cursor by the bytes it
 * covers, and the buffer never grows.
 */
using UnityEngine;
using System;

public class BinaryStream
{
	private byte[] buf_;
	private int pos_;
	
	public BinaryStream(int buffer_size)
	{
		this.buf_ = new byte[buffer_size];
	}
	
	public BinaryStream(byte[] b)
	{
		this.buf_ = b;
		this.pos_ = 0;
	}
	
	~BinaryStream()
	{
		this.buf_ = null;
		this.pos_ = 0;
	}
	
	#region common
	public byte[] getBuffer()
	{
		return this.buf_;
	}
	
	public int getPos()
	{
		return this.pos_;
	}
	
	public int getCapacity()
	{
		return this.buf_.Length;
	}
	
	public void seek(int pos)
	{
		// Clamps the cursor into 0..Length-1: with a 10-byte buffer, seek(15) lands on 9 and
		// seek(-3) lands on 0.
		this.pos_ = System.Math.Min(System.Math.Max(pos, 0), this.buf_.Length - 1);
	}
	#endregion
	#region write
	public void write(string v)
	{
		// No length prefix is written, so the reader must already know the UTF-8 byte count to
		// pass to readString.
		this.write(System.Text.Encoding.UTF8.GetBytes(v));
	}

	public void write(int v)
	{
		this.write(System.BitConverter.GetBytes(v));
	}
	
	public void write(byte v)
	{
		this.write(new byte[] { v });
	}
	
	public void write(double v)
	{
		this.write(System.BitConverter.GetBytes(v));
	}
	
	public void write(char v)
	{
		this.write(System.BitConverter.GetBytes(v));
	}
	
	public void write(bool v)
	{
		this.write(System.BitConverter.GetBytes(v));
	}

	public void write(long v)
	{
		this.write(System.BitConverter.GetBytes(v));
	}

	public void write(byte[] v)
	{
		int size = v.Length;
		// Writes only what fits and drops the rest without error: with an 8-byte buffer and the
		// cursor at 6, a 4-byte int writes its first 2 bytes and leaves the cursor at 8.
		if (this.buf_.Length <= size + this.pos_) {
			size = this.buf_.Length - this.pos_;
		}
		if (size <= 0) { return; }
		
		System.Buffer.BlockCopy(v, 0, this.buf_, this.pos_, size);
		this.pos_ += size;
	}
	#endregion
	#region read
	public int readInt()
	{
		int ret = System.BitConverter.ToInt32(this.buf_, this.pos_);
		this.pos_ += 4;
		return ret;
	}
	
	public byte readByte()
	{
		byte ret = this.buf_[this.pos_];
		this.pos_ += 1;
		return ret;
	}
	
	public string readString(int count)
	{
		string ret = System.Text.Encoding.UTF8.GetString(this.buf_, this.pos_, count);
		this.pos_ += count;
		return ret;
	}
	
	public double readDouble()
	{
		double ret = System.BitConverter.ToDouble(this.buf_, this.pos_);
		this.pos_ += 8;
		return ret;
	}
	
	public char readChar()
	{
		// When only one byte remains, that byte alone becomes the char, yet the cursor still
		// advances by 2.
		char ret = (this.pos_ + 1 < this.buf_.Length) ? System.BitConverter.ToChar(this.buf_, this.pos_) : (char)this.buf_[this.pos_];
		this.pos_ += 2;
		return ret;
	}
	
	public bool readBool()
	{
		bool ret = System.BitConverter.ToBoolean(this.buf_, this.pos_);
		this.pos_ += 1;
		return ret;
	}

	public long readLong()
	{
		long ret = System.BitConverter.ToInt64(this.buf_, this.pos_);
		this.pos_ += 8;
		return ret;
	}

	#endregion
}
