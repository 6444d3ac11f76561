using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A queue that keeps only the last size items; enqueueing past that drops the oldest.
/// </summary>
public class FixedSizedQueue<T> : IEnumerable<T>
{
    private readonly Queue<T> _queue = new Queue<T>();

    private readonly int _size;

    public int Count { get { return _queue.Count; } }

    public FixedSizedQueue(int size)
    {
        _size = size;
    }

    public void Enqueue(T item)
    {
        _queue.Enqueue(item);

        while (_queue.Count > _size)
        {
            _queue.Dequeue();
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
        return _queue.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
