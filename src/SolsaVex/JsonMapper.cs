/*
 * Routes JSON conversion through LitJson after registering float and long handling: floats are
 * written as doubles, doubles are read into float fields and ints into long fields. The static
 * constructor runs before the first call here, and the registrations are global to LitJson.
 */
using UnityEngine;
using System;

namespace SolsaVex
{
		public class JsonMapper
		{
				static JsonMapper ()
				{
						LitJson.JsonMapper.RegisterExporter<float> ((obj, writer) => {
					writer.Write (Convert.ToDouble (obj));
						}
						);
						LitJson.JsonMapper.RegisterImporter<double, float> (input => {
					return Convert.ToSingle (input);
						}
						);
						LitJson.JsonMapper.RegisterImporter<int, long> (input => {
					return Convert.ToInt64 (input);
						}
						);
				}

				// これ作っとかないとコンパイルできる場所できない可能性がある
				public static T ToObject<T> (string json)
				{
						return LitJson.JsonMapper.ToObject<T> (json);
				}

				// これ作っとかないとコンパイルできる場所できない可能性がある
				public static string ToJson (object obj)
				{
						return LitJson.JsonMapper.ToJson (obj);
				}
		}
}
