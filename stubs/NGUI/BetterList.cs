// Stand-in for NGUI's BetterList<T> (an outside Unity package that is not here): a growable list with a public size.
using System;

public class BetterList<T>
{
    public T[] buffer;
    public int size = 0;

    public T this[int i]
    {
        get => buffer[i];
        set => buffer[i] = value;
    }

    public void Clear() => size = 0;

    public void Insert(int index, T item)
    {
        if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
        if (index < 0 || index > size) throw new IndexOutOfRangeException();
        Array.Copy(buffer, index, buffer, index + 1, size - index);
        buffer[index] = item;
        size++;
    }
}
