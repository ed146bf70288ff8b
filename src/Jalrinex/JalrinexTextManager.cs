/*
 * Lazily created singleton that edits text actors by parent routine and actor name through
 * JalrinexActorManager. The set and add calls each look up the actor first and then change it, and
 * addText routes through setText with the concatenated text. generateByNormalizeData is one of the
 * generators the application registers. It builds a text actor only for the Text type and returns
 * null for every other type.
 */
using UnityEngine;

namespace Jalrinex {
	public class JalrinexTextManager		// トランザクション用でかつテキスト用
	{
		private static JalrinexTextManager instance_ = null;
		public JalrinexTextManager()
		{
		}
		public static JalrinexTextManager Instance()
		{
			if( instance_ == null )
			{
				instance_ = new JalrinexTextManager();
			}
			return instance_;
		}
		public void setText(JalrinexRoutine parent, string actor_name, string text, byte[] colors, int font_size, int rotate, int x, int y )
		{
			JalrinexTextActor actor = JalrinexActorManager.Instance().checkActor<JalrinexTextActor>( parent, actor_name );
			actor.restore( text, colors, font_size, rotate, x, y );
		}
		public void setText( JalrinexRoutine parent, string actor_name, string text )
		{
			JalrinexTextActor actor = JalrinexActorManager.Instance().checkActor<JalrinexTextActor>( parent, actor_name );
			actor.setText( text );
		}
		public void addText( JalrinexRoutine parent, string actor_name, string additive_text )
		{
			JalrinexTextActor actor = JalrinexActorManager.Instance().checkActor<JalrinexTextActor>( parent, actor_name );
			// The current text is read and passed back through setText, so the actor is looked up
			// twice.
			setText( parent, actor_name, actor.text + additive_text );
		}
		public void addColorTag( JalrinexRoutine parent, string actor_name, byte[] colors )
		{
			JalrinexTextActor actor = JalrinexActorManager.Instance().checkActor<JalrinexTextActor>( parent, actor_name );
			actor.addColor( colors );
		}
		public void addSizeTag( JalrinexRoutine parent, string actor_name, int size )
		{
			JalrinexTextActor actor = JalrinexActorManager.Instance().checkActor<JalrinexTextActor>( parent, actor_name );
			actor.addSizeTag( size );
		}
		/// <summary>
		/// Looks the actor up first and creates it only when none exists or the found actor is not
		/// a text actor; returns null if creation fails.
		/// </summary>
		public JalrinexTextActor checkActor( JalrinexRoutine parent, string actor_name )
		{
			JalrinexActorManager actor_mng = JalrinexActorManager.Instance();
			JalrinexTextActor result = actor_mng.getActor( parent, actor_name ) as JalrinexTextActor;
			if( result == null )
			{
				result = actor_mng.createActor<JalrinexTextActor>( parent, actor_name, null, true );
				if( result == null )
				{
					return null;
				}
			}
			return result;
		}
		public JalrinexActor generateByNormalizeData( byte type, string[] vs )
		{
			if( type != (byte)eJalrinexActorType.Text )
			{
				return null;
			}
			return JalrinexActorManager.Instance().generateByNormalizeDataBase<JalrinexTextActor>( vs );
		}
	}
}
