/*
 * The type of a field of QuestProfile (a position on a grid); nothing reads or writes its parts, so
 * it declares none.
 */
using System;

[Serializable]
public struct IntVector
{
}
