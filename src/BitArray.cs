/*
 * Stores one flag per index in a whole byte, using only bit 0, because BASE_VAL_SIZE is 1. The
 * parameterless constructor leaves b null, and get then reports false.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BitArray
{
	private const int BASE_VAL_SIZE = 1;
    public byte[] b;
	private int array_size;

    public BitArray()
    {
        this.b = null;
    }
	
	public BitArray(int num)
    {
		// With BASE_VAL_SIZE at 1 this equals num: BitArray(5) allocates 5 bytes, and set(3, true)
		// ORs 1 into b[3].
		this.array_size = (num + BitArray.BASE_VAL_SIZE - 1) / BitArray.BASE_VAL_SIZE;
        this.b = new byte[this.ArraySize];
        this.initialize();
    }
	
	public int ArraySize {
		get { return this.array_size; }
	}

    public bool this[int index] {
        get { return this.get(index); }
        set { this.set(index, value); }
    }

	public void initialize()
    {
		System.Array.Clear(this.b, 0, this.array_size);
    }

    public void set(int id, bool flag)
    {
        if (flag) {
            this.b[id / BitArray.BASE_VAL_SIZE] |= (byte)(0x1 << id % BitArray.BASE_VAL_SIZE);
        } else {
            this.b[id / BitArray.BASE_VAL_SIZE] &= (byte)~(0x1 << id % BitArray.BASE_VAL_SIZE);
        }
    }
	
	public bool get(int id)
	{
		if(this.b == null) return false;
		return (this.b[id / BitArray.BASE_VAL_SIZE] & (0x1 << id % BitArray.BASE_VAL_SIZE)) != 0x0;
	}
	
	public void reverse(int id)
	{
		this.set(id, !(this.get(id)));
	}
	
	public void reverse()
	{
		// Flipping whole bytes still inverts each flag because get reads bit 0: 0x00 becomes 0xFF
		// (true), and 0x01 becomes 0xFE (false).
		for(int i = 0; i < this.array_size; i++) {
			this.b[i] = (byte)~this.b[i];
		}
	}
	
}
