/*
 * Compile-time flags marking this build as ad-supported and free, with the third variant flag off.
 */
using UnityEngine;

public static class _Config
{
	public const bool IS_ADS_VERSION = true;
	public const bool IS_FREE_VERSION = true;
    public const bool IS_AMAZON_VERSION = false;
}
