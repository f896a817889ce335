/*
 * A static WELL-style pseudo-random generator over a 16-word state, seeded once in the static
 * constructor from System.Random with a tick-based seed. Every Next overload advances the same
 * static state, so all callers share one sequence.
 */
using System;
using UnityEngine;

public class Well512
{
	static uint[] state;
	static uint index;
	
	public Well512()
	{

	}

	static Well512()
	{
		state = new uint[16];
		index = 0;
		System.Random rand = new System.Random((int)System.DateTime.Now.Ticks);

		for (int i=0; i<16; i++)
		{
			state[i] = (uint)rand.Next();
		}
	}
	
	internal static uint Next(int minValue, int maxValue) 
	{
		// Maps the value into [minValue, maxValue) by modulo: for 2 and 5 it returns Next() % 3 +
		// 2.
		return (uint)((Next() % (maxValue - minValue)) + minValue);
	}
	public static uint Next(uint maxValue)
	{
		return Next() % maxValue;
	}
	public static uint Next()
	{
		uint a = state[index];
		uint c = state[(index + 13) & 15];
		var b = a ^ c ^ (a << 16) ^ (c << 15);
		c = state[(index + 9) & 15];
		c ^= (c >> 11);
		a = state[index] = b ^ c;
		var d = a ^ ((a << 5) & 0xDA442D24U);
		index = (index + 15) & 15;
		a = state[index];
		state[index] = a ^ b ^ d ^ (a << 2) ^ (b << 18) ^ (c << 28);
		return state[index];
	}
}  
