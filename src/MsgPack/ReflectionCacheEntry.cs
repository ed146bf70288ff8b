/*
 * Builds a map from field name to FieldInfo for a type, covering public and non-public instance
 * fields, and caches one such map per type. Lookup holds the lock only while reading and storing.
 * An entry is built outside the lock, so two threads may both build one for the same type, and the
 * later store wins.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MsgPack
{
	/// <summary>
	///		Caches reflection results.
	/// </summary>
	public static class ReflectionCache
	{
		private static Dictionary<Type, ReflectionCacheEntry> _cache = new Dictionary<Type, ReflectionCacheEntry>();

		public static ReflectionCacheEntry Lookup( Type type )
		{
			ReflectionCacheEntry entry;
			lock( _cache )
			{
				if ( _cache.TryGetValue( type, out entry ) )
				{
					return entry;
				}
			}

			entry = new ReflectionCacheEntry( type );

			lock( _cache )
			{
				_cache[ type ] = entry;
			}

			return entry;
		}

		public static void RemoveCache( Type type )
		{
			lock( _cache )
			{
				_cache.Remove( type );
			}
		}

		public static void Clear()
		{
			lock( _cache )
			{
				_cache.Clear();
			}
		}
	}

	public class ReflectionCacheEntry
	{
		private const BindingFlags FieldBindingFlags =
			BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField;

		public ReflectionCacheEntry( Type t )
		{
			var fields = t.GetFields( FieldBindingFlags );
			var fieldMap = new Dictionary<string, FieldInfo>( fields.Length );
			for ( int i = 0; i < fields.Length; i++ )
			{
				var field = fields[ i ];
				string name = field.Name;
				// Strip '<' and '>
				if ( name[ 0 ] == '<' )
				{
					int last;
					if ( ( last = name.IndexOf( '>' ) ) > 1 )
					{
						name = name.Substring( 1, last - 1 );
					}
				}
				// A stripped name equal to another field's name replaces that entry.
				fieldMap[ name ] = field;
			}
			this.FieldMap = fieldMap;
		}

		public IDictionary<string, FieldInfo> FieldMap { get; private set; }
	}
}
