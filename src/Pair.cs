/*
 * Generic holder for two values of one type; Swap returns a new reversed pair and leaves this one
 * unchanged.
 */
using UnityEngine;

public class Pair<T>
{
    public T First;

    public T Second;

    public Pair()
    {

    }

    public Pair(T f, T s)
    {
        this.First = f;
        this.Second = s;
    }

    public Pair<T> Swap()
    {
        return new Pair<T> { First = this.Second, Second = this.First };
    }
}
