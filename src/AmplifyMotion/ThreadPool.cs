using System.Threading;
using System.Collections.Generic;

namespace AmplifyMotion
{
	// convenient thread pool mechanism
	internal class ThreadPool
	{
		private const int QueueSize = 1024;

		internal Queue<MotionState>[] m_workQueue;
		internal object[] m_sync;
		int m_poolSize;

		ManualResetEvent m_evt;
		AutoResetEvent[] m_waitEvt;
		Thread[] m_threads;

		internal object m_sync2;
		internal int m_queueID;

		internal void Initialize( int poolSize )
		{
			m_poolSize = poolSize;
			m_workQueue = new Queue<MotionState>[ m_poolSize ];
			m_sync = new object[ m_poolSize ];
			m_threads = new Thread[ m_poolSize ];

			m_evt = new ManualResetEvent( false );
			m_waitEvt = new AutoResetEvent[ m_poolSize ];

			m_sync2 = new object();
			m_queueID = 0;

			for( int i = 0; i < m_poolSize; i++ )
			{
				m_workQueue[ i ] = new Queue<MotionState>( QueueSize );
				m_sync[ i ] = new object();
				m_waitEvt[ i ] = new AutoResetEvent( false );
				m_threads[ i ] = new Thread( OnBackgroundFunction );
				m_threads[ i ].Start( new KeyValuePair<object,int>( this, i ) );
			}
		}

		internal void Terminate()
		{
			// terminate threads
			m_evt.Set();
			for( int i = 0; i < m_poolSize; i++ )
			{
				// wake up thread and wait for it to die
				if( m_threads[ i ].IsAlive )
				{
					m_waitEvt[ i ].Set();
					m_threads[ i ].Join();
				}

				lock( m_sync[ i ] )
				{
					while( m_workQueue[ i ].Count > 0 )
						m_workQueue[ i ].Dequeue().CalculateMotion();
				}
			}

			// all threads are terminated, clean up
			m_workQueue = null;
			m_sync = null;
			m_poolSize = 0;
			m_threads = null;
			m_evt = null;
			m_waitEvt = null;

			m_sync2 = null;
			m_queueID = 0;
		}

		internal void QueueWork( MotionState state )
		{
			lock( m_sync[ m_queueID ] )
			{
				m_workQueue[ m_queueID ].Enqueue( state );
			}

			// wake up thread and start working
			m_waitEvt[ m_queueID ].Set();

			// move to next queue
			m_queueID++;
			if( m_queueID >= m_poolSize )
				m_queueID = 0;
		}

		static void Worker( object obj ) 
		{
			// unpack the parameters
			var motionState = (MotionState)obj;
			
			// do work (compute motion)
			motionState.CalculateMotion();
		}

		static void OnBackgroundFunction( object threadContext ) 
		{
			// unpack the parameters
			var data = (KeyValuePair<object,int>)threadContext;
			var pool = (ThreadPool)data.Key;
			int queueID = data.Value;

			while( true ) 
			{
				// safe exit
				try 
				{
					// wait for new work to be available
					pool.m_waitEvt[ queueID ].WaitOne();

					if( pool.m_evt.WaitOne( 0 ) )
						break;

					while( true )
					{
						MotionState state = null;
						lock( pool.m_sync[ queueID ] )
						{
							// are there pending works?
							if( pool.m_workQueue[ queueID ].Count > 0 )
							{
								state = pool.m_workQueue[ queueID ].Dequeue();
							} else break; // no work, so wait again
						}

						// do work (compute motion)
						if( state != null )
							state.CalculateMotion();
						else
							break;
					}
				} 
				catch( System.Exception e )
				{
					if( e.GetType() != typeof( ThreadAbortException ) ) 
						UnityEngine.Debug.LogWarning( e );
				}
			}
		}
	}
}
