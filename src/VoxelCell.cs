/*
 * Keeps one voxel column as a singly linked list of spans, ordered from bottom to top and starting
 * at firstSpan. AddSpan inserts a span while keeping the list ordered and free of overlaps,
 * folding any spans it touches into one. FilterWalkable later trims the list down to floors with
 * enough headroom. Both methods relink nodes in place, so a removed span can no longer be reached
 * from firstSpan.
 */
using UnityEngine;

public struct VoxelCell {
	
	public VoxelSpan firstSpan;
	
	/** Adds a new span to the cell.
	 * The span might be merged with existing spans if it is very close to them.
	 * \param bottom The lower coordinate of the span
	 * \param top The upper coordinate of the span
	 * \param area The area ID of the span.
	 * The area will be compared to the existing spans to prevent merges between different areas
	 */
	public void AddSpan (uint bottom, uint top, int area, int voxelWalkableClimb) {
		
		VoxelSpan span = new VoxelSpan (bottom,top,area);
		
		//If the column is empty, the span becomes its only span
		if ( firstSpan == null ) {
			firstSpan = span;
			return;
		}
		
		//An insert can be done at the start of the column
		VoxelSpan insertionPoint = null;

		//Loop through all spans and fill out the position for the new span
		VoxelSpan c = firstSpan;
		// Spans wholly below the new one move insertionPoint forward. Spans that touch or overlap
		// it are unlinked and absorbed, so at the end the new span takes their single slot.
		while ( c != null ) {
			
			//If there is a minimum distance between the spans, we will not need to merge any spans
			if ( c.bottom > span.top ) {
				break;
			}
			
			//If the spans are adjacent or intersecting, a merge might be needed
			if ( c.top < span.bottom ) {
				//Insert after c
				insertionPoint = c;
				c = c.next;
			} else {
				//Merge c with span
				//Pretty much widen the current span and delete the merged one
				
				if ( c.bottom < bottom ) {
					span.bottom = c.bottom;
				}
				
				if ( c.top > top ) {
					span.top = c.top;
				}
				
				//Checks if the number of voxels between the top positions of the spans is at most the climb value
				if ( Pathfinding.Mathfx.Abs ( (int)(span.top - c.top) ) <= voxelWalkableClimb) {
				
					span.area = Pathfinding.Mathfx.Max ( span.area, c.area );
				}
				
				VoxelSpan cnext = c.next;
				if ( insertionPoint != null ) {
					insertionPoint.next = cnext;
				} else {
					firstSpan = cnext;
				}
				c = cnext;
			}
		}
		
		//Insert the new span
		//always after i (unless i is null in which case it should be put in the begining of the list)
		if ( insertionPoint != null ) {
			span.next = insertionPoint.next;
			insertionPoint.next = span;
		} else {
			span.next = firstSpan;
			firstSpan = span;
		}
	}
	
	
	/** Prunes a column so that it only contains walkable surfaces.
	  * In short, it iterates through the column and chops off pieces of it. Starting at the bottom, every span that is not walkable (i.e has an area ID of one)
	  * is removed, and so is every span that leaves less than the walkable height up to the next span.
	  */
	public void FilterWalkable ( uint walkableHeight ) {
		
		VoxelSpan lastNode = null;
		// lastNode only advances past spans that are kept, so each removal relinks from the last
		// surviving span or from firstSpan.
		for ( VoxelSpan node = firstSpan; node != null; node = node.next ) {
			if ( node.area == 1 ) {
				//Remove span from comp list
				if ( lastNode != null ) {
					lastNode.next = node.next;
				} else {
					firstSpan = node.next;
				}
			} else {
				
				//Use the next layer's bottom as top of this layer since they should be connected
				if ( node.next != null ) {
					// After this, top minus bottom is the free height above the floor. With bottom
					// 4, next bottom 9 and walkableHeight 6, the height is 5, which is too low, so
					// the span is dropped.
					node.top = node.next.bottom;
				} else {
					node.top = VoxelArea.MaxHeight;
				}
				
				uint spanHeight = node.top - node.bottom;
				if ( node.top < node.bottom ) {
					Debug.Log ( node.top - node.bottom );
				}

				if ( spanHeight < walkableHeight ) {
					//Remove it from the list
					if ( lastNode != null ) {
						lastNode.next = node.next;
					} else {
						firstSpan = node.next;
					}
				} else {
					lastNode = node;
				}
			}
		}
	}
}
