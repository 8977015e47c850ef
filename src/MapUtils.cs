/*
 * Editor buttons for tidying a level scene. They snap blocks and balls to whole coordinates while
 * keeping their z, set every block's state to Unmoveable, and remove overlapped blocks.
 * RemoveDoubles runs RemoveOverlaps on each CircleBlock, then each InteractiveBlock, then each
 * object whose type is exactly Block, and logs how many of each it handled.
 */
using System.Collections.Generic;
using UnityEngine;
using ZALVALIX;
using Sirenix.OdinInspector;
using System.Linq;

public class MapUtils : MonoBehaviour {
    [ButtonAttribute]
    private void RoundAll() {
        FindObjectsOfType<Block>().forEach((b) => {
            b.transform.position = b.transform.position.round().set(z: b.transform.position.z);
        });
        FindObjectsOfType<Ball>().forEach((b) => {
            b.transform.position = b.transform.position.round().set(z: b.transform.position.z);
        });
    }

    [ButtonAttribute]
    private void FloorAll() {
        FindObjectsOfType<Block>().forEach((b) => {
            b.transform.position = b.transform.position.floor().set(z: b.transform.position.z);
        });
        FindObjectsOfType<Ball>().forEach((b) => {
            b.transform.position = b.transform.position.round().set(z: b.transform.position.z);
        });
    }

    [ButtonAttribute]
    private void WhiteAll() {
        Block[] blocks = FindObjectsOfType<Block>();
        Debug.Log("Total blocks: " + blocks.Length);
        for (int i = 0; i < blocks.Length; i++) {
            // The assignment goes through each block's state setter, so a subclass that overrides
            // it decides the result.
            blocks[i].state = Block.State.Unmoveable;
        }
    }

    [Button, PropertyOrder(-1)]
    private void RemoveDoubles() {
        int ib = 0;
        int wb = 0;
        int cb = 0;

        CircleBlock[] circles = FindObjectsOfType<CircleBlock>();
        circles.forEach((c) => {
            c.RemoveOverlaps();
            cb++;
        });

        InteractiveBlock[] blocks = FindObjectsOfType<InteractiveBlock>();
        blocks.forEach((bb) => {
            bb.RemoveOverlaps();
            ib++;
        });

        // IsSubclassOf is false for Block itself, so this keeps only objects whose runtime type is
        // exactly Block. That skips the two kinds handled above and any other subclass.
        List<Block> whites = FindObjectsOfType<Block>().Where(b => !b.GetType().IsSubclassOf(typeof(Block))).ToList();
        whites.forEach((a) => {
            a.RemoveOverlaps();
            wb++;
        });

        Debug.LogFormat("White block: {0}, InteractiveBlock: {1}, CircleBlock: {2}.", wb, ib, cb);
    }
}
