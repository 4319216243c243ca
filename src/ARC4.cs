/*
 * A byte-oriented keystream generator. The constructor shuffles a 256-entry permutation S with the
 * key and discards the first 256 steps. GetNext packs the next count bytes, most significant
 * first, into a long.
 */
using UnityEngine;
using System.Collections.Generic;

public class ARC4 {
	public const int WIDTH = 256;
	
	protected int keyLength;
	
	protected int meI;
	protected int meJ;
	protected int meM;
	
	public int[] S;
	public int[] c;
	
	public ARC4( List<int> key ) {
		meI = meJ = meM = 0;
		
		if( key.Count == 0 ) key.Add( 0 );
		keyLength = key.Count;
		
		S = new int[WIDTH];
		for( int i = 0; i < WIDTH; i++ ) {
			S[i] = i;
		}

		int j = 0;
		for( int i = 0; i < WIDTH; i++ ) {
			int t = S[i];
			// An empty key was given a single 0 above, so this modulo never divides by zero.
			j = LowBits(j + t + key[i % keyLength]);
			int t2 = S[j];
			S[i] = t2;
			S[j] = t;
		}
		
		GetNext(WIDTH);
	}
	
	/// <summary>
	/// For output bytes 3 and then 5, GetNext(2) returns 3*256+5 = 773.
	/// </summary>
	public long GetNext(int count) {
		int i = LowBits(meI + 1);
		int t = S[i];
		int j = LowBits(meJ + t);
		int t2 = S[j];
		S[i] = t2;
		S[j] = t;
		long r = S[LowBits(t + t2)];

		// if more than 1, do the rest of the counting
		while(--count > 0) {
			i = LowBits(i + 1);
			t = S[i];
			j = LowBits(j + t);
			t2 = S[j];
			S[i] = t2;
			S[j] = t;

			r = r * WIDTH + S[LowBits(t + t2)];
		}

		meI = i;
		meJ = j;
		
		return r;
	}
	



	public static int LowBits(int n) {
		return n & 0xff;
	}
}
