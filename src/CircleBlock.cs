/*
 * A Block variant that always stores Unmoveable, whatever value is assigned to state. Its
 * RemoveOverlaps first deletes other unmoveable, non-circle blocks at its own spot, then runs the
 * base removal of moveable tiles one unit forward. ChangeChildsColor tints child sprites with the
 * current splat colour.
 */
using System;
using ZALVALIX;
using UnityEngine;

public class CircleBlock : Block {
    public override State state {
        get => base.state;
        // The assigned value is ignored. Unlike the base setter, this one never calls
        // OnStateChanged.
        set => _state = State.Unmoveable;
    }

    public override void RemoveOverlaps() {
        var hits = Physics.OverlapSphere(transform.position, 0.1f);
        if (hits is { Length: > 0 }) {
            ZALVALIX.Array.forEach(hits, (ol) => {
                var block = ol.GetComponent<Block>();
                if ((block.state == State.Unmoveable) && (ol.GetComponent<CircleBlock>() == default)) {
                    if (!Application.isPlaying) {
                        DestroyImmediate(block.gameObject);
                    } else {
                        Destroy(block.gameObject);
                    }
                }
            });
        }
        base.RemoveOverlaps();
    }

    protected void ChangeChildsColor() {
        for(var i = 0; i < transform.childCount; i++) {
            var child = transform.GetChild(i).GetComponent<SpriteRenderer>();
            if (child) {
                child.color = ScriptableSingleton<GameConfig>.instance.data.splatMaterial.color;
            }
        }
    }
}
