/*
 * Marker type for good balls; the gacha mode finds these to hand out skins and to track the last
 * one left.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class GoodBall : SpecificBall
{


}
