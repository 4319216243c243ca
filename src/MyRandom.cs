/*
 * Produces uniform doubles in [0, 1) from an ARC4 byte stream, and approximately normal values
 * built from them. Seeding is lazy: MixKey folds a seed string, or the current time, into a
 * 256-slot key, and the leading non-zero slots of that key become the ARC4 key.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyRandom : MonoBehaviour {
	
	private static long START_DENOM = (long)Mathf.Pow(ARC4.WIDTH, CHUNKS);
	private static long SIGNIFICANCE = (long)Mathf.Pow(2, 52);
	private static long OVERFLOW = SIGNIFICANCE * 2;
	
	private static ARC4 arc4;
	
	private const int CHUNKS = 6;
	
	public static double RandomSnd() {
		double rnd = 0;
		// Each term is uniform on [-1, 1) with variance 1/3, so the sum of three has variance 1
		// and lies between -3 and 3.
		for(int i = 0; i < 3; i++) {
			double n = Random();
			rnd += (n * 2 - 1);
		}
		return rnd;
	}
	
	public static double RandomNormal(float mean, float stdev) {
		return RandomSnd() * stdev + mean;
	}
	
	public static string MixKey(string seed, int[] key) {
		int smear = 0;
		for(int j = 0; j < seed.Length; j++) {
			key[ARC4.LowBits(j)] = ARC4.LowBits((smear ^= key[ARC4.LowBits(j)] * 19) + seed[j]);
		}
		seed = string.Empty;
		foreach( int k in key ) {
			seed += ((char)k).ToString();
		}
		return seed;
	}
	
	public static string SeedRandom( string seed = null ) {
		int[] key = new int[256];
		// Without a seed, the current time seeds the generator.
		seed = MixKey( seed != null? seed : System.DateTime.Now.ToString("o"), key );
		
		List<int> keyList = new List<int>();
		
		foreach( int i in key ) {
			if( i != 0 ) {
				keyList.Add( i );
			} else {
				break;
			}
		}
		
		arc4 = new ARC4( keyList );
		return seed;
	}
	
	public static double Random() {
		if( arc4 == null ) {
			SeedRandom(null);
		}

		
		long n = arc4.GetNext(CHUNKS);
		double denom = START_DENOM;
		
		long x = 0;
		// Six bytes give less than 2^48, so at least one byte is always appended. n grows until it
		// reaches 2^52, and the next loop halves n, x and denom until n is below 2^53, keeping
		// their ratio.
		while( n < SIGNIFICANCE ) {
			n = (n + x) * ARC4.WIDTH;
			denom *= ARC4.WIDTH;
			x = arc4.GetNext( 1 );
		}
		while( n >= OVERFLOW ) {
			n /= 2;
			denom /= 2;
			x = (int)((uint)x >> 1);
		}

		return (n + x) / denom;
	}
}
