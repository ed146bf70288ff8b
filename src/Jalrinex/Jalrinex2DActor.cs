/*
 * Shows a Jalrinex actor through Unity UI, either as a RawImage texture or as an instantiated
 * prefab. Each actor owns its own UGUIPanel object, and the content object is bound under it with
 * top-left anchors and pivot. Positions and pivots use a y-down, top-left convention and are
 * converted to UI values in the setters and getters. Texture content is changed directly, while
 * prefab content receives scale and color through SendMessage.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Jalrinex
{
	public class Jalrinex2DActor : JalrinexActor
	{
		private RawImage image;
		private RectTransform tr;
		
		/// <summary>
		/// Native size of the current texture; stays 0 for prefab content or before a texture is
		/// set.
		/// </summary>
		private int org_w_;
		private int org_h_;
		
		public static byte[] DEFAULT_COLOR = 
		{
			255,255,255,255
		};
		
		private UGUIPanel panel_;
		
		/// <summary>
		/// Color and rotation are cached here because getColor and getRotateZ report these values
		/// instead of reading the content.
		/// </summary>
		private Color color_;
		private int rotate_;
		
		public override byte[] getColor()
		{
			return conv_c_to_i(color_);
		}
		
		public override int getRotateZ()
		{
			return rotate_;
		}
		
		public override int getX()
		{
			return (int)tr.anchoredPosition.x;
		}
		
		public override int getY()
		{
			// The anchors sit at the top-left, so UI y is negated to give a downward-growing y.
			// Example: anchoredPosition.y -50 gives 50.
			return (int)-tr.anchoredPosition.y;
		}
		
		public override int getW()
		{
			return (int)tr.sizeDelta.x;
		}
		
		public override int getH()
		{
			return (int)tr.sizeDelta.y;
		}
		
		public override int getOrgW()
		{
			return org_w_;
		}
		
		public override int getOrgH()
		{
			return org_h_;
		}
		
		public override void initialize(JalrinexRoutine parent,string id, JalrinexResource data)
		{
			base.initialize(parent,id, data);
			
			// The panel is created before setResource, which binds the content under
			// panel_.transform.
			GameObject pgo = new GameObject(id + "_panel");
			panel_ = Libs.attachComponent<UGUIPanel>(pgo);
			panel_.Priority = 100;
			panel_.DrawMode = UGUIPanel.eDrawMode._Custom;
			panel_.apply(new Vector2(JalrinexConfigs.BASE_RESOLUTION[0] , JalrinexConfigs.BASE_RESOLUTION[1]));
			
			org_w_ = 0;
			org_h_ = 0;
			
			this.setResource(data);
		}
		
		public override void release()
		{
			if(panel_ != null)
				GameObject.Destroy(panel_.gameObject);
			panel_ = null;
			image = null;
			
			base.release();
		}
		
		/// <summary>
		/// Color is applied last, so its alpha decides whether the actor ends up active;
		/// forceUpdate then refreshes the panel.
		/// </summary>
		public void restore(byte[] colors, int rotate_a, int x, int y, int w, int h)
		{
			setPosition(x , y);
			setRotateZ(rotate_a);
			setScale(w,h);
			setColor(colors[0],colors[1],colors[2],colors[3]);
			panel_.forceUpdate();
		}
		
		public override void setResource(JalrinexResource res)
		{
			base.setResource(res);
			// A null resource, or one without a loaded asset, leaves the current content in place.
			if(res == null || res.res == null)return;
			
			// The old content is destroyed first, so each actor shows one content object at a
			// time.
			if(tr != null)
			{
				GameObject.Destroy(tr.gameObject);
				image = null;
				tr = null;
			}
			
			switch((eJalrinexResourceType)res.type)
			{
			case eJalrinexResourceType.Texture:
				if(image == null)
				{
					GameObject go = new GameObject(id_);
					Libs.bindTransform(panel_.transform,go.transform);
					go.layer = panel_.gameObject.layer;
					image = Libs.attachComponent<RawImage>(go);
					tr = image.rectTransform;
					image.color = conv_i_to_c(DEFAULT_COLOR);
				}
				image.texture = (res != null) ? res.res as Texture : null;
				if(image.texture != null)
				{
					// A new texture resizes the content to the texture's size and records that
					// size as the original size.
					setScale(org_w_ = image.texture.width,org_h_ = image.texture.height);
				}
				break;
			case eJalrinexResourceType.Object:
				GameObject rgo = GameObject.Instantiate(res.res as UnityEngine.Object) as GameObject;
				rgo.layer = panel_.gameObject.layer;
				// Prefab content gets a RectTransform attached and keeps the size it was
				// instantiated with.
				tr = Libs.attachComponent<RectTransform>(rgo);
				Libs.bindTransform(panel_.transform,tr);
				break;
			}
			
			// Top-left anchors and pivot make anchoredPosition the offset from the panel's
			// top-left corner.
			tr.anchorMin = new Vector2(0,1);
			tr.anchorMax = new Vector2(0,1);
			tr.pivot = new Vector2(0, 1);
			
			// New content starts unrotated, so the cached angle is reset to match.
			rotate_ = 0;
			
			panel_.forceUpdate();
		}
		
		public override bool update(long delta)
		{
			return base.update(delta);
		}
		
		public override void setPosition(int x,int y)
		{
			if(tr != null)
			{
				// y is negated, so setPosition(30, 50) gives anchoredPosition (30, -50).
				tr.anchoredPosition = new Vector2(x , -y);
			}
			panel_.forceUpdate();
		}
		
		public override void setRotateZ(int rotate_a)
		{
			if(tr != null)
			{
				// Rotate adds to the current rotation, so only the change from rotate_ is applied.
				tr.Rotate(SceneBase.MenuCamera.transform.forward,rotate_a - rotate_);
			}
			this.rotate_ = rotate_a;
		}
		
		public override void setScale(int w,int h)
		{
			if(image != null)
			{
				tr.sizeDelta = new Vector2(w,h);
			}
			else if(tr != null)
			{
				tr.sizeDelta = new Vector2(w,h);
				bool is_active = isActive();
				// Unity does not send messages to inactive objects, so the actor is activated
				// around SendMessage and its prior state is restored afterwards.
				setActive(true);
				tr.SendMessage("setScale",tr.sizeDelta,SendMessageOptions.DontRequireReceiver);
				setActive(is_active);
			}
		}
		
		public override void setColor(byte r,byte g,byte b,byte a)
		{
			color_ = conv_i_to_c(new byte[]{ r,g,b,a });
			// Alpha 0 hides the actor, and any higher alpha shows it.
			setActive(a > 0);
			if(image != null)
			{
				image.color = color_;
			}
			else if(tr != null)
			{
				bool is_active = isActive();
				setActive(true);
				tr.SendMessage("setColor",color_,SendMessageOptions.DontRequireReceiver);
				setActive(is_active);
			}
		}
		
		public override int[] getCollisionRect()
		{
			// Built only from the anchored position and the size.
			return new int[]{ getX() , getY() , getW() , getH() };
		}
		
		public override void setActive(bool is_active)
		{
			if(tr != null)
			{
				// Activity is set on the content's parent object, not on the content itself.
				Libs.SetActive(tr.parent.gameObject,is_active);
			}
		}
		
		public override bool isActive()
		{
			return (tr != null) ? Libs.GetActive(tr.parent.gameObject) : false;
		}
		
		public override void setPivot(float x, float y)
		{
			if(tr != null)
			{
				// The actor pivot's y counts from the top and is flipped here: setPivot(0, 0)
				// gives UI pivot (0, 1), the top-left corner.
				tr.pivot = new Vector2(x , 1.0f - y);
			}
		}
		
		public override float getPivotX()
		{
			return (tr != null) ? tr.pivot.x : 0;
		}
		
		public override float getPivotY()
		{
			return (tr != null) ? 1.0f - tr.pivot.y : 0;
		}
		
		public override byte getTypeID()
		{
			return (byte)eJalrinexActorType.Jalrinex2D;
		}
		
		public override void setSortLayer(int sort_layer)
		{
			panel_.Priority = sort_layer;
			// The panel is applied again at the base resolution after the priority changes, as in
			// initialize.
			panel_.apply(new Vector2(JalrinexConfigs.BASE_RESOLUTION[0] , JalrinexConfigs.BASE_RESOLUTION[1]));
		}
		
		public override int getSortLayer()
		{
			return panel_.Priority;
		}
		
		public override GameObject getUnityPanelGameObject()
		{
			if(panel_ == null)
			{
				return null;
			}
			return panel_.gameObject;
		}
	}
}
