/*
 * Editor tool that rebuilds a block grid from a sprite's alpha channel. GenerateMap clears the
 * parent and spawns one block per pixel at local position (x, y). Pixels that pass ValidColor
 * become Unmoveable and the rest become Moveable. It then deletes every block that has no edge
 * neighbour in the wanted state. The inverse flag swaps which alpha range counts as valid and
 * which state counts as wanted.
 */
using ZALVALIX;
using Sirenix.OdinInspector;
using UnityEngine;

public class MapGeneration : MonoBehaviour {
    public Transform parent;
    public bool inverse;

    public Block block;
    public Sprite target;

    /// <summary>
    /// Without inverse, near-transparent pixels with alpha below 0.1 are valid; with inverse,
    /// near-opaque pixels above 0.9 are valid.
    /// </summary>
    private bool ValidColor(float a) {
        return !inverse ? a < .1f : a > .9f;
    }

    [ButtonAttribute]
    private void GenerateMap() {
        Debug.Log("Starting..");
        if (parent == null) return;

        // Children are destroyed from the last index down, because each immediate destroy shifts
        // the indices that come after it.
        for (int i = parent.childCount - 1; i >= 0; i--) {
            var child = parent.GetChild(i);
            DestroyImmediate(child.gameObject);
        }

        int width = target.texture.width;
        int height = target.texture.height;

        float total = 0;
        float maxStep = 1f / ((target.texture.width * target.texture.height) / 2f);

        Block[,] blocks = new Block[width, height];

        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                var pixel = target.texture.GetPixel(i, j);
                bool valid = ValidColor(pixel.a);

                var spawnedBlock = Instantiate(block, parent);
                total += maxStep;
                spawnedBlock.transform.localPosition = new Vector3(i, j);
                spawnedBlock.state = valid ? Block.State.Unmoveable : Block.State.Moveable;

                blocks[i, j] = spawnedBlock;
            }
        }

        // A separate second pass, so every block's state is set before its neighbours are checked.
        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                var block = blocks[i, j];
                bool hasWalkableNeighbour = IsAnyWalkableNeighbour(blocks, i, j);
                if (!hasWalkableNeighbour) {
                    DestroyImmediate(block.gameObject);
                }
            }
        }

        var f = total;
        var t = 250;
        for (int i = 0; i < t; i++) {
            total = Mathf.Lerp(f, total, (float)i / t);
        }
    }

    private bool IsAnyWalkableNeighbour(Block[,] source, int x, int y) {
        var width = source.GetLength(0);
        var height = source.GetLength(1);
        for (int i = -1; i <= 1; i++) {
            for (int j = -1; j <= 1; j++) {
                // Only the four edge neighbours count, where exactly one offset is non-zero.
                // Diagonals, the cell itself and cells outside the grid are skipped.
                if ((i != 0 && j == 0) || (i == 0 && j != 0)) {
                    if (x + i >= 0 && x + i < width && y + j >= 0 && y + j < height) {
                        var current = source[x + i, y + j];
                        if (!inverse ? current.state == Block.State.Unmoveable : current.state == Block.State.Moveable) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}
