/*
 * Declares a ChickenAI subtype that adds no members of its own.
 */
using UnityEngine;

public class LegendaryChickenAI : ChickenAI
{
}
