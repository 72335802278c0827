using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;



[System.Serializable]
public class BaseQueueMgr{
	/// <summary>
	/// Maps "a"+qId keys (qId 5 gives "a5") to queues; queueArray holds the same queues in creation
	/// order for updateQueue.
	/// </summary>
	protected Hashtable queueHash;
	protected Array queueArray;
	public BaseQueueMgr() {
		queueHash = new Hash();
		queueArray = new Array();
	}
	/// <summary>
	/// Hook that BaseQueue.addItem calls after it accepts an item; it does nothing here and is
	/// meant to be overridden.
	/// </summary>
	public virtual void queueItemAdded( QueueItem qItem, int qId ) {

	}
	/// <summary>
	/// Called when updateItems expires an item, or when addItem rejects one whose time has already
	/// run out.
	/// </summary>
	public virtual void queueItemRemoved( QueueItem qItem, int qId ) {

	}
	public virtual void queueItemChanged( QueueItem qItem, int qId ) {

	}
	/// <summary>
	/// Replaces both collections, so queues created earlier can no longer be reached through this
	/// manager.
	/// </summary>
	public virtual void clearAll() {
		queueHash = new Hash();
		queueArray = new Array();
	}
	/**
	* 创建一个序列类
	* 所有继承于 BaseQueueMgr 的类都应该重载此函数来提供具体的 BaseQueue类
	*/
	public virtual BaseQueue creatQueueClass( int qId ) {
		// getAndCreatQueue sets queueId and queueMgr on the returned queue, so overrides only need
		// to construct it.
		return new BaseQueue();
	}
	/**
	* 获得某序列的某序值的具体数据
	* itemIndex:要获取的序列值
	* qId:序列的ID
	*/
	public virtual QueueItem getItemAtQueue( int itemIndex, int qId ) {
		BaseQueue queue = null;
		// This only looks the queue up; unlike add2Queue it never creates one, so an unknown qId
		// yields null.
		queue = getQueue( qId );
		if( queue == null ) {
			return null;
		}
		return queue.getItemAt( itemIndex );
	}
	/**
	* 获得指定序列的所有数据的引用
	* qId:序列的ID
	*/
	public virtual BaseQueue getQueue( int qId ) {
		return ( queueHash["a" + qId] as BaseQueue);
	}
	/**
	* 根据指定的序列ID判断其序列是否已满
	* qId:序列的ID
	* return Boolean:返回判断结果
	*/
	public virtual bool isQueueFull( int qId ) {
		// Creates the queue on demand, so a new qId registers an empty queue with no limit, and
		// the call returns false.
		BaseQueue queue = getAndCreatQueue( qId );
		return queue == null ? false : queue.isFull;
	}
	/**
	* 指定向某个序列中添加一条序列
	* qItem:添加的序列数据
	* qId:序列的ID
	* return Boolean:返回添加结果
	*/
	public virtual bool add2Queue( QueueItem qItem, int qId ) {
		BaseQueue queue = getAndCreatQueue( qId );
		// Passing true stores the item in the queue's list instead of only notifying the manager.
		return queue.addItem( qItem, true );
	}
	/**
	* 指定从某个序列中删除一条序列
	* qItem:删除的序列数
	* qId:队列ID
	* return Boolean:返回取消结果
	*/
	public virtual bool cancelQueue( QueueItem qItem, int qId ) {
		BaseQueue queue = getQueue( qId );
		return queue == null ? false : queue.cancelItem( qItem );
	}
	/**
	* 获得序列集引用
	* return:序列集数据
	*/
	public virtual Array GetQueueList() {
		return queueArray;
	}

	/**
	* 更新所有的序列数据
	*/
	public virtual void updateQueue() {
		// Ticks each registered queue so that expired items drop out and trigger queueItemRemoved.
		for( int index = queueArray.length - 1; index >= 0; index-- ) {
			( queueArray[index] as BaseQueue).updateItems();
		}
	}
	//////////////////////////////////////////////////////////////////////////
	//私有函数
	//////////////////////////////////////////////////////////////////////////
	/**
	* 根据序列ID创建序列
	* qId:序列ID
	*/
	protected virtual BaseQueue getAndCreatQueue( int qId ) {
		BaseQueue queue = getQueue( qId );
		if( queue == null ) {
			// The hash and the array are both filled so that lookups by ID and update passes see
			// the same queue.
			queue = creatQueueClass( qId );
			queue.queueId = qId;
			queue.queueMgr = this;
			queueHash["a" + qId] = queue;
			queueArray.push( queue );
		}
		return queue;
	}
}


/**
* 序列数据类
*/
[System.Serializable]
public class BaseQueue{
	protected Array queueList;
	public BaseQueueMgr queueMgr;
	public int queueId;
	protected int max_num;
	public BaseQueue() {
		queueList = new Array();
		// Placeholder manager; getAndCreatQueue replaces it with the owning manager.
		queueMgr = new BaseQueueMgr();
		// A max_num of zero or below means the queue has no limit; see isFull.
		max_num = -1;
	}
	public virtual void Sort( ICallable comparer ) {
		if( comparer == null )
			return;

		object tempItem;
		int ai;
		// Selection sort: for each slot, scan from that slot onward and move the candidate to i
		// whenever comparer(candidate, item i) is truthy, then swap the candidate into the slot.
		// With a comparer returning a > b, the smaller item wins each scan, giving ascending
		// order.
		for( int index = 0; index < queueList.length; index++ ) {

			ai = index;
			tempItem = queueList[index];

			for( int i = index; i < queueList.length; i++ ) {
				if( RuntimeServices.ToBool( comparer.Call( new System.Object[] {queueList[ai],queueList[i]} ) ) )
					ai = i;
			}
			queueList[index] = queueList[ai];
			queueList[ai] = tempItem;
		}
	}
	/**
	* 取得序列集引用
	*/
	public virtual Array GetData() {
		return queueList;
	}
	/** 
	* 设置该序列的最大容量
	* n:最大的容量
	*/
	public virtual void setMaxItemNum( int n ) {
		// For example, n = 3 makes the queue full once it holds three items, and n = -1 removes
		// the limit.
		max_num = n;
	}
	/**
	* 判断该序列是否已满
	*/
	public virtual bool isFull { get{return max_num > 0 && max_num <= queueList.length;} }
	/**
	* 向队列中添加序列
	* qItem:序列数据
	*/
	public virtual bool addItem( QueueItem qItem ) {
		return addItem( qItem, true );
	}
	/** 
	* 添加序列
	* qItem:序列数据
	* ifAdd2QueueListNow:是否将该序列加入队列中，以便在下次更新序列时能够有效更新
	*/
	public virtual bool addItem( QueueItem qItem, bool ifAdd2QueueListNow ) {
		if( isFull )
			return false;
		// Refreshes timeRemaining before deciding whether the item is still live.
		qItem.calcRemainingTime();
		if( qItem.timeRemaining > 0 ) {
			// With false, the item is reported as added but not kept, so updateItems never ticks
			// or expires it.
			if( ifAdd2QueueListNow )
				queueList.push( qItem );
		}
		else {
			queueMgr.queueItemRemoved( qItem, queueId );
			return false;
		}
		queueMgr.queueItemAdded( qItem, queueId );
		return true;
	}
	/** 
	* 取消指定序列
	* qItem:要取消序列的数据
	*/
	public virtual bool cancelItem( QueueItem qItem ) {
		for( int index = 0; index < queueList.length; index++ ) {
			// Matches by reference equality against the stored objects; the manager is not
			// notified on cancel.
			if( qItem == queueList[index] ) {
				( queueList as System.Collections.CollectionBase).RemoveAt( index );
				return true;
			}
		}
		return false;
	}
	/**
	* 检测并更新队列中的数据
	*/
	public virtual void updateItems() {
		QueueItem vQueueItem = null;
		for( int index = 0; index < queueList.length; index++ ) {
			vQueueItem = queueList[index] as QueueItem;
			// Only items that are still running are recalculated; an item already at zero goes
			// straight to removal.
			if( vQueueItem.timeRemaining > 0 ) vQueueItem.calcRemainingTime();
			if( vQueueItem.timeRemaining <= 0 ) {
				// The subclass hook runs before the item leaves the list and before the manager is
				// told.
				OnRemoveItem( vQueueItem );
				( queueList as System.Collections.CollectionBase).RemoveAt( index );
				queueMgr.queueItemRemoved( vQueueItem, queueId );
			}
		}
	}
	/**
	* 当某序列在队列中被移除时将被调用的函数
	* qItem:被移除的序列数据
	*/
	public virtual void OnRemoveItem( QueueItem qItem ) {
	}
	/**
	* 获得序列队列数据
	*/
	public virtual Array itemList { get{return queueList;} }
	/**
	* 取得指定序列值的序列数据
	* i:序列值
	*/
	public virtual QueueItem getItemAt( int i ) {
		// An index at or past the end returns null instead of throwing.
		return queueList == null ? null : queueList.length <= i ? null : queueList[i] as QueueItem;
	}
}
