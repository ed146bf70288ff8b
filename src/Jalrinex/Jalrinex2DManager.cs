/*
 * Lazily created singleton that creates or reuses 2D actors by name and rebuilds them from saved
 * field data.
 */
namespace Jalrinex
{
	public class Jalrinex2DManager
	{
		private static Jalrinex2DManager instance_ = null;
		
		public static Jalrinex2DManager Instance()
		{
			if(instance_ == null)
			{
				instance_ = new Jalrinex2DManager();
			}
			
			return instance_;
		}
		
		public Jalrinex2DActor setResource(JalrinexRoutine parent, string actor_name, string resource_name, int x, int y)
		{
			JalrinexActorManager manager = JalrinexActorManager.Instance();
			// Returns null without touching any actor when the resource name is not known.
			if(!JalrinexResourceManager.Instance().isExistsFat(resource_name))
				return null;
			Jalrinex2DActor actor = manager.checkActor<Jalrinex2DActor>(parent, actor_name);
			if(actor == null)
				return null;
			// If the resource cannot be set, the actor is deleted again before null is returned.
			if(!actor.setResourceByName(resource_name))
			{
				manager.deleteActor(parent,actor_name);
				return null;
			}
			actor.setPosition(x,y);
			return actor;
		}
		
		public JalrinexActor generateByNormalizeData(byte type, string[] vs)
		{
			switch(type)
			{
			// Only the 2D actor type is handled; any other type id gives null.
			case (byte)eJalrinexActorType.Jalrinex2D:
				return JalrinexActorManager.Instance().generateByNormalizeDataBase<Jalrinex2DActor>(vs);
			default:
				break;
			}
			return null;
		}
	}
}
