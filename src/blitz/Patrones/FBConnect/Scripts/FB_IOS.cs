/*
 * Declares an iOS subclass of FBAddOn with no members of its own.
 */
using UnityEngine;

public class FB_IOS : FBAddOn {

}
