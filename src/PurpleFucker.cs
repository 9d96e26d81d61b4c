using UnityEngine;

public class PurpleFucker : MonoBehaviour
{
    public float speed;
    public float size;
    float alpha = 1f;
    float alphaTarget = 1f;

    SpriteRenderer sprite;

    // Start is called before the first frame update
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha fades toward a random target in steps of a tenth, from 0.0 to 0.9, and a new
        // target is picked on arrival. Scale follows alpha, so the sprite shrinks as it fades.
        alpha = Mathf.MoveTowards(alpha, alphaTarget, speed * Time.deltaTime);
        if (alpha == alphaTarget)
        {
            alphaTarget = Random.Range(0, 10) / 10f;
        }
        sprite.color = new Color(1f, 1f, 1f, alpha);
        transform.localScale = new Vector3(alpha * size, alpha * size, 1);
    }
}
