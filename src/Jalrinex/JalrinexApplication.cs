/*
 * Base application that builds the input, actor, resource and system objects and drives them once
 * per frame. A subclass calls initialize first, then update every frame, then release at shutdown.
 * update turns the time since its previous call into a delta and passes it to the resource, actor
 * and system managers in that order. Input is polled at a fixed rate from an accumulator, and
 * pause makes update return before any time is read.
 */
using UnityEngine;

namespace Jalrinex {
    public abstract class JalrinexApplication {
		private static JalrinexApplication instance_ = null;
		public static JalrinexApplication Instance()
		{
			return instance_;
		}
		long prev_update_time_ = 0;
		long stack_input_time_ = 0;
		long input_update_const_time_ = 0;
        bool is_pause_ = false;
        protected long last_delta_ = 0;
		
		protected JalrinexSystem system_;
		protected JalrinexInput input_;
		protected JalrinexResourceManager res_mng_;
		protected JalrinexActorManager actor_mng_;
		
		protected JalrinexApplication()
		{
		}
        public virtual void pause()
        {
            is_pause_ = true;
        }
        public virtual void resume()
        {
            is_pause_ = false;
        }
        public virtual bool isPause()
        {
            return is_pause_;
        }
		public virtual void initialize()
		{
			instance_ = this;
			
			input_ = new JalrinexInput();
			input_.registerConfigs( JalrinexConfigs.DEFAULT_INPUT_CONFIGS, JalrinexConfigs.DEFAULT_INPUT_CONFIGS.Length );
			actor_mng_ = new JalrinexActorManager();
			actor_mng_.initialize();
			// Each generator is taken from the 2D, text and sound singletons, so those must be
			// reachable before the actor manager receives data.
			actor_mng_.registerActorGenerateFunc( Jalrinex2DManager.Instance().generateByNormalizeData );
			actor_mng_.registerActorGenerateFunc( JalrinexTextManager.Instance().generateByNormalizeData );
			actor_mng_.registerActorGenerateFunc( JalrinexSoundManager.Instance().generateByNormalizeData );
			res_mng_ = new JalrinexResourceManager();
			res_mng_.initialize(UnityEngine.Application.dataPath + "/Resources/Data/fat.txt");
			system_ = new JalrinexSystem();
			system_.initialize();
			
			stack_input_time_ = 0;
			prev_update_time_ = 0;
			// Poll interval, truncated by the cast: with INPUT_UPDATE_FPS of 60 it is (1/60)*1000
			// = 16.67, stored as 16.
			input_update_const_time_ = (long)((1.0f / JalrinexConfigs.INPUT_UPDATE_FPS) * 1000);
		}
		public virtual void release()
		{
			if( system_ != null )
			{
				system_.destroy();
			}
			if( res_mng_ != null )
			{
				res_mng_.destroy();
				res_mng_ = null;
			}
			if( actor_mng_ != null )
			{
				actor_mng_.destroy();
				actor_mng_ = null;
			}
			if( input_ != null )
			{
				input_.destroy();
				input_ = null;
			}
		}
		public virtual void update()
		{
            // prev_update_time_ is not touched while paused, so the first delta after resume spans
            // the whole pause.
            if (isPause())
            {
                return;
            }
			unchecked{
				// On the first update there is no previous time, so the delta comes out near zero.
				if( prev_update_time_ == 0 )
				{
					prev_update_time_ = JalrinexLibs.getTimeNow();
				}
				long delta = JalrinexLibs.getTimeNow() - prev_update_time_;
				prev_update_time_ = JalrinexLibs.getTimeNow();
				last_delta_ = delta;
				
				stack_input_time_ += delta;
				// At most one input poll runs per update, and any surplus stays in the
				// accumulator. With an interval of 16 and deltas of 10 and 10, the second update
				// reaches 20, polls once and keeps 4.
				if( stack_input_time_ >= input_update_const_time_ )
				{
					if( input_ != null )
					{
						input_.update();
					}
					stack_input_time_ -= input_update_const_time_;
				}
				if( res_mng_ != null )
				{
					res_mng_.update( delta );
				}
				if( actor_mng_ != null )
				{
					actor_mng_.update( delta );
				}
				if( system_ != null )
				{
					system_.update( delta );
				}
			}
		}
	}
}
