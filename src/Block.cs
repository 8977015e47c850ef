/*
 * A grid block that is either a fixed wall or a moveable floor tile the ball can splat. Its
 * setters reapply the material and depth. In Start, moveable blocks raise GameManager's
 * splatCount, which TrySplat lowers until the level is won, and unmoveable ones join the blocks
 * list whose RemoveOverlaps runs when the level starts. Setting state calls OnStateChanged, which
 * re-sets splat so that OnSplatChanged picks the final material.
 */
using System;
using ZALVALIX;
using UnityEngine;

public class Block : MonoBehaviour {
    [Serializable]
    public enum State {
        Unmoveable,
        Moveable
    }

    [SerializeField]
    [ReadOnly]
    protected bool _splat;

    [ReadOnly]
    [SerializeField]
    protected State _state;

    /// <summary>
    /// Lets the inspector show the splat toggle only on moveable blocks.
    /// </summary>
    private bool isSplatable => state == State.Moveable;

    public bool splat {
        get => _splat;
        set {
            _splat = value;
            OnSplatChanged();
        }
    }

    public virtual State state {
        get => _state;
        set {
            _state = value;
            OnStateChanged();
        }
    }

    private MeshRenderer _meshRenderer;

    public MeshRenderer meshRenderer {
        get {
            if (_meshRenderer == null) {
                _meshRenderer = GetComponent<MeshRenderer>();
            }
            return _meshRenderer;
        }
    }

    /// <summary>
    /// Needs GameManager to exist already, since it writes splatCount or the blocks list.
    /// </summary>
    protected virtual void Start() {
        if (!Application.isPlaying) return;
        splat = false;
        // The self-assignment runs the setter, so material and z position match the serialized
        // state before the block is counted.
        state = state;
        if (state == State.Moveable) {
            GameManager.instance.splatCount++;
        } else {
            GameManager.instance.blocks.Add(this);
        }
    }

    /// <summary>
    /// Removes moveable floor tiles lying one unit forward of this block. In play mode each removal
    /// lowers splatCount so the win count still matches the tiles left; in the editor the object is
    /// destroyed at once.
    /// </summary>
    public virtual void RemoveOverlaps() {
        var hits = Physics.OverlapSphere(transform.position + Vector3.forward, 0.1f);
        if (hits is { Length: > 0 }) {
            ZALVALIX.Array.forEach(hits, (ol) => {
                var block = ol.GetComponent<Block>();
                var interactive = ol.GetComponent<InteractiveBlock>();
                var circleBlock = ol.GetComponent<CircleBlock>();
                // Circle and interactive blocks are kept even when moveable.
                if (block.state == State.Moveable && circleBlock == null && interactive == null) {
                    if (!Application.isPlaying) {
                        DestroyImmediate(block.gameObject);
                    } else {
                        Destroy(block.gameObject);
                        GameManager.instance.splatCount--;
                    }
                }
            });
        }
    }

    public void OnStateChanged() {
        switch (state) {
            case State.Moveable:
                meshRenderer.material = ScriptableSingleton<GameConfig>.instance.data.moveableMat;
                // Moveable tiles sit at z 1 and walls at z 0, which is why the ball's probes look
                // one unit forward of z 0.
                transform.position = transform.position.set(z: 1);
                break;
            case State.Unmoveable:
                meshRenderer.material = ScriptableSingleton<GameConfig>.instance.data.unmoveableMat;
                transform.position = transform.position.set(z: 0);
                break;
        }
        // Rerunning the splat setter lets OnSplatChanged swap in the splat material when needed.
        splat = splat;
    }

    private void OnSplatChanged() {
        meshRenderer.material = splat && state == State.Moveable
            ? ScriptableSingleton<GameConfig>.instance.data.splatMaterial
            : state == State.Moveable
                ? ScriptableSingleton<GameConfig>.instance.data.moveableMat
                : ScriptableSingleton<GameConfig>.instance.data.unmoveableMat;
    }

    public void Refresh() {
        OnStateChanged();
    }

    [Sirenix.OdinInspector.Button]
    private void SwitchState() {
        state = state == State.Moveable ? State.Unmoveable : State.Moveable;
    }

    [Sirenix.OdinInspector.ShowIf(nameof(isSplatable))]
    [Sirenix.OdinInspector.Button]
    private void SwitchSplat() {
        splat = !splat;
        // Splatting lowers the count and unsplatting raises it again.
        if (Application.isPlaying)
            GameManager.instance.splatCount += splat ? -1 : 1;
    }

    /// <summary>
    /// Only moveable blocks not yet splatted count, so a second hit does nothing. Disabling the
    /// collider keeps later probes and raycasts from finding this tile.
    /// </summary>
    public void TrySplat() {
        if (state != State.Moveable || splat) return;
        splat = true;
        GameManager.instance.splatCount--;
        GetComponent<BoxCollider>().enabled = false;
        // The splat sound is skipped while the sound effect source is still playing, so rapid
        // splats don't stack.
        if (Audio.soundEffect.isPlaying) return;
        Audio.Play(AudioList.Splat, ScriptableSingleton<GameConfig>.instance.data.ballSplatVolume);
    }
}
