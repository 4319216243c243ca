// Stand-in for the UnityRandom library: the game only constructs it with a seed.
public class UnityRandom
{
	private readonly System.Random random;

	public UnityRandom(int seed) { random = new System.Random(seed); }
}
