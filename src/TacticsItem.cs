/*
 * Declares a ListDataBase subtype that adds no members of its own.
 */
using UnityEngine;

public class TacticsItem : ListDataBase
{
}
