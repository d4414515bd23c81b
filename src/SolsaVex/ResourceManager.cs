/*
 * Persistent cache of Resources assets keyed by path. Each Load method starts a coroutine that
 * adds its path count to Progress and then loads one path per frame, counting down as it goes.
 * IsLoading therefore stays true while any batch is unfinished. Get, GetAll and the sprite lookups
 * read only the cache and assert on paths never loaded, so callers load first and wait for
 * IsLoading to turn false.
 */
using System.Collections.Generic;
using UnityEngine;
using SolsaVex;
using System;

namespace SolsaVex {
	public class ResourceManager : SingletonBehaviour<ResourceManager> {
		[SerializeField]
		public int    Progress { get; protected set; }

        [SerializeField]
		Dictionary<string, object> cache = new Dictionary<string, object>();

        private const bool _output = true;


        //---------------------------------------------------------


        private void Awake() {
            if(this != SingletonBehaviour<ResourceManager>.Instance) {
                Destroy(this);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }

        //---------------------------------------------------------


        public bool IsLoading() {
            // Two batches of 3 and 2 paths raise Progress to 5, and it falls by one per frame
            // until 0.
            return 0 < Progress ? true : false;
        }

		public void LoadPrefabs(string[] file_paths) {
			Loads<GameObject>(file_paths);
		}

		public void LoadSpriteSheets(string[] file_paths) {
			LoadAlls<Sprite>(file_paths);
		}

		public void LoadAudioClips(string[] file_paths) {
			Loads<AudioClip>(file_paths);
		}

        public void LoadTextAssets(string[] file_paths) {
            Loads<TextAsset>(file_paths);
        }

		public void Loads<T>(string[] file_paths) where T : UnityEngine.Object {
			StartCoroutine(_loads<T>(file_paths));
		}

		System.Collections.IEnumerator _loads<T>(string[] file_paths) where T : UnityEngine.Object {
			// StartCoroutine runs to the first yield at once, so Progress has already risen by the
			// time Loads returns.
			Progress += file_paths.Length;

			foreach(string file_path in file_paths) {
				// A path already cached is skipped but still counted down. A missing asset is
				// stored as null, so IsGet turns true and Get later returns null without
				// asserting.
				if(!cache.ContainsKey(file_path)) {
                    T arg = Resources.Load<T>(file_path);
                    cache.Add(file_path, arg);
					_log(file_path);
				}
				Progress--;	
                yield return 0;
			}
            Debug.Log("Load Finished");
		}

		public void LoadAlls<T>(string[] file_paths) where T : UnityEngine.Object {
			StartCoroutine(_loadAlls<T>(file_paths));
		}

		System.Collections.IEnumerator _loadAlls<T>(string[] file_paths) where T : UnityEngine.Object {
			Progress += file_paths.Length;

			foreach(string file_path in file_paths) {
				if(!cache.ContainsKey(file_path)) {
                    // Always loads Sprites whatever T is; the cached value is a Sprite[], so read
                    // it with GetAll<Sprite> or GetSprite.
                    Sprite[] sprites = Resources.LoadAll<Sprite>(file_path);
					cache.Add(file_path, sprites);
					_log(file_path);
				}
				Progress--;	
				yield return 0;
			}
		}

		public bool IsGet(string file_path) {
			return cache.ContainsKey(file_path);
		}
		
		public T Get<T>(string file_path) where T : UnityEngine.Object {
			if(!IsGet(file_path)) {
				Debug.Assert(false, string.Format("[{0}] is no loaded.", file_path));
                return null;
			}
            // The cast throws if the cached value is not a T, for example a sprite sheet stored as
            // Sprite[].
            return (T)cache[file_path];
		}

		public T[] GetAll<T>(string file_path) where T : UnityEngine.Object {
			if(!IsGet(file_path)) {
				Debug.Assert(false, string.Format("[{0}] is no loaded.", file_path));
                return null;
			}
			return (T[])cache[file_path];
		}

		public bool IsGetSprite(string file_path, string sprite_name) {
			if(!IsGet(file_path)) {
                return false;
			}
			Sprite[] sprites = GetAll<Sprite>(file_path);
            // Matches on exact sprite name; a sheet with no sprite of that name gives false.
            if(Array.Find(sprites, sprite => sprite.name.Equals(sprite_name)) == null) {
                return false;
            }
            return true;
		}

		public Sprite GetSprite(string file_path, string sprite_name) {
			Sprite[] sprites = GetAll<Sprite>(file_path);
            if(sprites == null) {
    			Debug.Assert(sprites != null, "SpriteSheet [" + file_path + "] Not Found");
                return null;
            }
			// Returns null when no sprite in the sheet has that name.
			return Array.Find(sprites, sprite => sprite.name.Equals(sprite_name));
		}

		private void _log(string path) {
			Debug.Log("[" + path + "] is loaded");
		}
	}
}
