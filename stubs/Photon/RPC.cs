// Stand-in for Unity 4's [RPC] attribute, which PUN 1.x uses to mark the methods PhotonView.RPC calls.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }
}
