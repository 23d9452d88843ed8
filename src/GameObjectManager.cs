/*
 * Owns the list of live game objects and runs their per-frame lifecycle. Update updates each
 * object, then destroys and removes the flagged ones, then merges objects queued by AddGameObject,
 * so the list never changes while it is being walked. Queries search the live list by exact type,
 * by type including subclasses, by name, or by hitbox overlap. Queued objects stay invisible to
 * all of these until an Update merges them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace QuariNia
{
    public class GameObjectManager
    {
        /// <summary>
        /// Draw, Update and LateUpdate all walk this list from front to back.
        /// </summary>
        List<GameObjectBase> objects;

        /// <summary>
        /// Filled by AddGameObject and merged at the end of Update.
        /// </summary>
        List<GameObjectBase> objectsToAdd;
        /// <summary>
        /// Scratch list that each Update fills and then empties.
        /// </summary>
        List<GameObjectBase> objectsToDelete;

        public GameObjectManager()
        {
            objects = new List<GameObjectBase>();
            objectsToAdd = new List<GameObjectBase>();
            objectsToDelete = new List<GameObjectBase>();
        }

        public List<GameObjectBase> GameObjects { get { return objects; } }

        /// <summary>
        /// Matches the exact type only, so subclasses of T are skipped; FindGameObjectsWithDerived
        /// includes them.
        /// </summary>
        public List<T> FindGameObjects<T>() where T : GameObjectBase
        {
            List<T> foundObjects = new List<T>();
            foreach (GameObjectBase g in objects)
            {
                if (g.GetType().Equals(typeof(T)))
                {
                    foundObjects.Add((T)g);
                }
            }

            return foundObjects;
        }

        public List<T> FindGameObjectsWithDerived<T>() where T : GameObjectBase
        {
            List<T> foundObjects = new List<T>();
            foreach (GameObjectBase g in objects)
            {
                if (g.GetType().Equals(typeof(T)) || g.GetType().IsSubclassOf(typeof(T)))
                {
                    foundObjects.Add((T)g);
                }
            }

            return foundObjects;
        }

        /// <summary>
        /// Returns the first exact-type match in list order, or null.
        /// </summary>
        public T FindGameObject<T>() where T : GameObjectBase
        {
            foreach (GameObjectBase g in objects)
            {
                if (g.GetType().Equals(typeof(T)))
                {
                    return (T)g;
                }
            }

            return default(T);
        }

        public GameObjects.EnemyBase GetNearestEnemy(Vector2 pos)
        {
            // Starts at 9999, so enemies that far or farther are never chosen; the result is null
            // when none is closer.
            float nearestDist = 9999f;

            List<GameObjects.EnemyBase> enemies = FindGameObjectsWithDerived<GameObjects.EnemyBase>();

            GameObjects.EnemyBase nearestEnemy = null;

            foreach (GameObjects.EnemyBase e in enemies)
            {
                float dist = Vector2.Distance(e.GetHomingPosition(), pos);
                if (dist < nearestDist)
                {
                    nearestDist = dist;
                    nearestEnemy = e;
                }
            }

            return nearestEnemy;
        }

        public T FindGameObject<T>(String name) where T : GameObjectBase
        {
            foreach (GameObjectBase g in objects)
            {
                if (g.GetType().Equals(typeof(T)) && g.Name.Equals(name))
                {
                    return (T)g;
                }
            }

            return default(T);
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            foreach (GameObjectBase g in objects)
            {
                g.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// An object flagged by its own Update is removed in that frame. One flagged from outside,
        /// as in DeleteAllButPlayer, is removed in the next Update, after that object's Update has
        /// run once more.
        /// </summary>
        public virtual void Update(float deltaTime)
        {
            foreach (GameObjectBase g in objects)
            {
                g.Update(deltaTime);
                if (g.Delete)
                {
                    objectsToDelete.Add(g);
                }
            }

            foreach (GameObjectBase g in objectsToDelete)
            {
                // Destroy runs before the object leaves the list.
                g.Destroy();
                objects.Remove(g);
            }
            objectsToDelete.Clear();

            foreach (GameObjectBase g in objectsToAdd)
            {
                // Flagged objects go to index 0, so they update and draw before older ones.
                // Several queued in one frame end up reversed: queued A then B gives B, A, and
                // then the rest.
                if (g.AddToStartOfObjects)
                {
                    objects.Insert(0, g);
                }
                else
                {
                    objects.Add(g);
                }
            }

            objectsToAdd.Clear();
        }

        public void LateUpdate(float deltaTime)
        {
            foreach (GameObjectBase g in objects)
            {
                g.LateUpdate(deltaTime);
            }
        }

        /// <summary>
        /// Initialize runs at once, but the object joins the list only at the end of the next
        /// Update, so until then it is not updated, drawn or found.
        /// </summary>
        public void AddGameObject(GameObjectBase o)
        {
            o.Initialize();
            objectsToAdd.Add(o);
        }

        /// <summary>
        /// Queued objects are notified too, since they are not yet in the live list.
        /// </summary>
        public void ScreenLoaded()
        {
            foreach (GameObjectBase g in objects)
            {
                g.ScreenLoaded();
            }
            foreach (GameObjectBase g in objectsToAdd)
            {
                g.ScreenLoaded();
            }
        }

        public int GetObjectCount(Type type)
        {
            int total = 0;
            foreach (GameObjectBase g in objects)
            {
                if (g.GetType().Equals(type))
                {
                    total++;
                }
            }
            return total;
        }

        /// <summary>
        /// Matches objectType or its subclasses and records every intersecting object rather than
        /// stopping at the first; result is never null.
        /// </summary>
        public bool IsCollision(Rectangle checkRect, Type objectType, out CollisionResult result)
        {
            bool wasCollision = false;
            result = new CollisionResult();
            foreach (GameObjectBase g in objects)
            {
                if (g.GetType().Equals(objectType) || g.GetType().IsSubclassOf(objectType))
                {
                    if (g.MovedHitBox.Intersects(checkRect))
                    {
                        result.HitRectangles.Add(g.MovedHitBox);
                        result.WasCollision = true;
                        result.HitGameObjects.Add(g);
                        wasCollision = true;
                    }
                }
            }
            return wasCollision;
        }

        /// <summary>
        /// Returns the velocity of the first intersecting platform in list order, or a zero vector
        /// when there is none.
        /// </summary>
        public bool GetPlatformCollision(Rectangle checkRect, out Vector2 platformMovement)
        {
            platformMovement = new Vector2();
            foreach (GameObjectBase g in objects)
            {
                if (g.IsPlatform)
                {
                    if (g.MovedHitBox.Intersects(checkRect))
                    {
                        platformMovement = g.CurrentMovement;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pending objects are dropped without Destroy. The rest, apart from the exact Player type
        /// and persistent objects, are flagged, and the next Update destroys and removes them.
        /// </summary>
        public void DeleteAllButPlayer()
        {
            objectsToAdd.Clear();
            foreach (GameObjectBase g in objects)
            {
                if (!g.GetType().Equals(typeof(GameObjects.Player)) && !g.IsPersistent)
                {
                    g.Delete = true;
                }
            }
        }

        /// <summary>
        /// Counts EnemyBase and its subclasses.
        /// </summary>
        public int GetEnemiesCount()
        {
            int total = 0;
            foreach (GameObjectBase g in objects)
            {
                if (g.GetType().Equals(typeof(GameObjects.EnemyBase)) || g.GetType().IsSubclassOf(typeof(GameObjects.EnemyBase)))
                {
                    total++;
                }
            }
            return total;
        }

        /// <summary>
        /// Ignores type and returns the first object in list order whose name matches, or null.
        /// </summary>
        public GameObjectBase FindGameObject(string name)
        {
            foreach (GameObjectBase obj in objects)
            {
                if (obj.Name.Equals(name))
                {
                    return obj;
                }
            }

            return null;
        }
    }
}
