/*
 * Compares ints by value and hashes each int to itself.
 */
using System.Collections.Generic;

public class IntEqualityComparer : IEqualityComparer<int> {
	
	public bool Equals(int x, int y) {
		return x == y;
	}
	
	public int GetHashCode(int x) {
		return x;
	}
}
