/*
 * Database of news assets that returns the first entry currently allowed to show. Each subclass's
 * CanBeDisplayed makes that decision, and the result is handed back through the INews interface.
 */
using System.Collections.Generic;
using elbeRo;
using elbeRo.Attributes;
using elbeRo.Database;
using UnityEngine;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Singleton;

namespace CYVATRA.Platform.News
{
    public sealed class NewsDatabase : AbstractDatabase<AbstractNewsSettings>, ISingleton
    {
        [SerializeField, HideInInspector, VerifyContiguous]
        private List<AbstractNewsSettings> orderedNews = new List<AbstractNewsSettings>();

        public static NewsDatabase Instance
        {
            get
            {
                // Gets the registered database of this asset type through Data and casts it to the
                // concrete type.
                AbstractDatabase<AbstractNewsSettings> iDatabase;
			    Data.TryGetDatabase(out iDatabase);
                return (NewsDatabase)iDatabase;
            }
        }

        public static INews GetLatestNews()
        {
            NewsDatabase newsDatabase = NewsDatabase.Instance;
            // Returns the first entry FindFirst reaches whose CanBeDisplayed is true, so an
            // earlier displayable entry hides any later one.
            AbstractNewsSettings latestNews = newsDatabase.FindFirst(
                delegate(AbstractNewsSettings news) {
					return news.CanBeDisplayed;
				}
			);
            return latestNews;
        }
    }
}
