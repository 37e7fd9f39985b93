/*
 * Pools map shape layers: free layers wait in a queue, handed-out layers sit in a set, and
 * returning a layer resets it and puts it back at the end of the queue. CurrentDrawLayer lazily
 * takes the next free layer, so reading it can change which layers are in use.
 */
using GarviTec.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTec.Helpers
{
    public class MapShapeFileLayerManager
    {
        private MapShapeFileLayer currentDrawLayer;
        private Queue<MapShapeFileLayer> queue = new Queue<MapShapeFileLayer>();
        private HashSet<MapShapeFileLayer> usedItems = new HashSet<MapShapeFileLayer>();

        public MapShapeFileLayerManager(IEnumerable<MapShapeFileLayer> layers)
        {
            foreach (var layer in layers)
            {
                queue.Enqueue(layer);
            }
        }

        public MapShapeFileLayer GetNextUnusedItem()
        {
            // A dequeued layer that is already in use is discarded, not put back.
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();
                if (!usedItems.Contains(item))
                {
                    usedItems.Add(item);
                    currentDrawLayer = item;
                    return item;
                }
            }
            return null;
        }
        public MapShapeFileLayer GetMapShapeFileLayer(Guid Id) => usedItems?.FirstOrDefault(item => item.MapArea?.Id == Id);

        public void ReturnItem(MapShapeFileLayer item)
        {
            if (usedItems.Contains(item))
            {
                item.Reset();
                usedItems.Remove(item);
                queue.Enqueue(item);
            }
        }

        public IEnumerable<MapShapeFileLayer> UsedItems => usedItems;

        /// <summary>
        /// True once the queue is empty, meaning no free layer remains to hand out.
        /// </summary>
        public bool IsFull => !queue.Any();


        public MapShapeFileLayer CurrentDrawLayer
        {
            get
            {
                if (currentDrawLayer == null)
                {
                    GetNextUnusedItem();
                }
                return currentDrawLayer;
            }
        }

        public void ReturnCurrentDrawLayer()
        {
            // Reading CurrentDrawLayer here takes a free layer if none is current, so the call
            // then resets and re-queues that layer.
            if(CurrentDrawLayer != null)
            {
                ReturnItem(CurrentDrawLayer);
                currentDrawLayer = null;
            }
        }
    }
}
