/*
 * Reuses released objects last in, first out, calling the creator's hooks so that a reused object
 * is readied and a released one is put aside.
 */
using System.Collections.Generic;

namespace Common.Pool
{
	public interface IPoolCreator<T>
	{
		T Create();
		void OnReuse(T obj);
		void OnRelease(T obj);
	}

	public class Pool<T>
	{
		private IPoolCreator<T> mCreator;
		private Stack<T> mReleased = new Stack<T>();

		public Pool(IPoolCreator<T> creator)
		{
			mCreator = creator;
		}

		public T Create()
		{
			// A new object is made only when the stack is empty.
			if(mReleased.Count == 0)
			{
				return mCreator.Create();
			}
			T obj = mReleased.Pop();
			mCreator.OnReuse(obj);
			return obj;
		}

		public void Release(T obj)
		{
			mCreator.OnRelease(obj);
			mReleased.Push(obj);
		}
	}
}
