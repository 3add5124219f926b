/*
 * Singleton through SingletonBase, with no members of its own.
 */
using UnityEngine;

public class MoPubEventListenerImpl : SingletonBase<MoPubEventListenerImpl>
{
	
}
