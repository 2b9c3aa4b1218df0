/*
 * Adapts System.Random to IRandom, returning values from lo inclusive to hi exclusive.
 */
using UnityEngine;
using System;

public class DotNetRandom : IRandom {
    private System.Random mRandom = new System.Random();

    public DotNetRandom() {}
    public int RandomRange(int lo, int hi) {
        return mRandom.Next(lo, hi);
    }
}
