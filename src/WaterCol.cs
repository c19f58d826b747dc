/*
 * Reacts to objects crossing this water trigger, ignoring all contacts for the first 0.2 seconds
 * after Start. Objects are matched by GameObject name: "TrapCol" only spawns a splash on entry and
 * exit, while "Player" and "TrapColDie" are slowed and lose gravity on entry and are sped back up
 * on exit. Player entry also plays the "die" sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaterCol : MonoBehaviour {
    public Transform fieldTr;
    private bool isStart = false;
    void Start()
    {
        StartCoroutine(CoroutineStart());
    }

    IEnumerator CoroutineStart() {
        yield return new WaitForSeconds(0.2f);
        isStart = true;
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (!isStart) {
            return;
        }
        switch (col.gameObject.name) {
            case "TrapCol":
                SetEffectWater(col.transform.position);
                break;
            case "TrapColDie":
                WaterIn(col);
                break;
            case "Player":
                WaterIn(col);
                SfxControl.Play("die");
                break;
        }
    }

    void WaterIn(Collider2D col) {
        SetEffectWater(col.transform.position);
        Rigidbody2D rb = col.gameObject.GetComponent<Rigidbody2D>();
        // Exit multiplies by the same factor, so velocity (6, -9) becomes (2, -3) here and returns
        // to (6, -9) if unchanged inside.
        rb.velocity = rb.velocity / 3f;
        rb.angularVelocity = rb.angularVelocity / 3f;
        rb.gravityScale = 0f;
    }

    private void OnTriggerExit2D(Collider2D col) {
        if (!isStart) {
            return;
        }
        switch (col.gameObject.name) {
            case "Player":
                WaterOut(col);
                break;
            case "TrapColDie":
                WaterOut(col);
                break;
            case "TrapCol":
                SetEffectWater(col.transform.position);
                break;
        }
    }

    void WaterOut(Collider2D col) {
        Rigidbody2D rb = col.gameObject.GetComponent<Rigidbody2D>();
        rb.velocity = rb.velocity * 3f;
        rb.angularVelocity = rb.angularVelocity * 3f;
        // Exit sets gravity to 1, not to whatever scale the body had before entering.
        rb.gravityScale = 1f;
    }

    private void SetEffectWater(Vector3 pos) {
        var effWater = PrefabControl.MakeEffectWater(fieldTr);
        var tr = effWater.transform;
        // Only x and z come from the object, so every splash sits at the same height.
        tr.position = new Vector3(pos.x, -1.25f, pos.z);
    }
}
