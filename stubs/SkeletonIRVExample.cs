// Stand-in for SkeletonIRVExample of an outside internet-check asset: HasInternet reads Application.internetReachability.
using UnityEngine;

public class SkeletonIRVExample
{
    public static bool HasInternet() => Application.internetReachability != NetworkReachability.NotReachable;
}
