/*
 * Builds in code the objects every stage shares. BuildWorld lays out the ground pieces, the camera
 * rig, and a CameraControl handed its confiner shapes. BuildPlayer puts Ambro together with its
 * physics, attack area, animation and clip-timed events. Each method appends every top-level
 * object it creates to roots, and publishes what other code needs through Player, Control and
 * MainCamera, which stay null until their method has run.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// What every stage's scene holds, a boss stage or not: floor and walls, the camera control, and the
    /// player. A stage's builder builds the world first and the player last, then wakes its roots.
    /// </summary>
    public class StageBase
    {
        /// <summary>
        /// Set by BuildPlayer, which also points Control.player at this same component.
        /// </summary>
        public Ambro Player;
        public PlayerControl Control;
        /// <summary>
        /// Set by BuildWorld, as are vcam and cameraControl below.
        /// </summary>
        public Camera MainCamera;

        /// <summary>
        /// Holds only top-level objects, in creation order; children such as the attack area and
        /// the vcam's "cm" pipeline are reached through their roots.
        /// </summary>
        protected readonly List<GameObject> roots = new List<GameObject>();
        protected CinemachineVirtualCamera vcam;
        protected CameraControl cameraControl;

        /// <summary>The layers that meet, the floor and walls, the camera, virtual camera and camera control.</summary>
        protected void BuildWorld()
        {
            Scene.SetLayerCollisions();

            // The floor's top is at y -4; walls close the stage at both ends.
            GameObject floor = Scene.Root("Floor", 50, -5, Scene.Ground);
            // With its centre at y -5 and a height of 2, the floor spans y -6 to -4. Centred at x
            // 50 with a width of 120, it runs from x -10 to 110, under both walls.
            Scene.Box(floor, 120, 2, false);
            GameObject leftWall = Scene.Root("LeftWall", -1, 1, Scene.Ground);
            // The left wall is 2 wide at x -1 and covers x -2 to 0; the right wall at x 103 covers
            // 102 to 104. Both are 12 tall around y 1, so each reaches from y -5, inside the
            // floor, up to 7.
            Scene.Box(leftWall, 2, 12, false);
            GameObject rightWall = Scene.Root("RightWall", 103, 1, Scene.Ground);
            Scene.Box(rightWall, 2, 12, false);
            roots.AddRange(new[] { floor, leftWall, rightWall });

            // Camera, virtual camera and the confiner shapes.
            GameObject mainCamera = Scene.Root("Main Camera", 5, -2);
            MainCamera = mainCamera.Add<Camera>();
            // Orthographic size is half the view's height, so the camera shows 8.32 world units
            // from top to bottom.
            MainCamera.orthographicSize = 4.16f;
            GameObject vcamObject = Scene.Root("CM vcam", 5, -2);
            vcam = vcamObject.Add<CinemachineVirtualCamera>();
            var confiner = vcamObject.Add<CinemachineConfiner2D>();
            // The noise and orbital transposer sit on a child named "cm"; GetCinemachineComponent
            // searches the virtual camera's children, so it finds them there.
            GameObject pipeline = Scene.Child(vcamObject, "cm");
            pipeline.Add<CinemachineBasicMultiChannelPerlin>();
            pipeline.Add<CinemachineOrbitalTransposer>();
            GameObject confinerShape = Scene.Root("Confiner");
            var polygon = confinerShape.Add<PolygonCollider2D>();
            polygon.isTrigger = true;
            // The confiner is a 40 by 16 rectangle from x 0 to 40 and y -8 to 8. It is a trigger,
            // so it blocks nothing.
            polygon.points = new[] { new Vector2(0, -8), new Vector2(0, 8), new Vector2(40, 8), new Vector2(40, -8) };
            GameObject borderShape = Scene.Root("BorderRange");
            var borderRange = borderShape.Add<PolygonCollider2D>();
            borderRange.isTrigger = true;
            // BorderRange starts out as the same rectangle as the confiner.
            borderRange.points = polygon.points;
            GameObject cameraControlObject = Scene.Root("CameraControl");
            // CameraControl is given the polygon, border range, virtual camera and confiner built
            // above, so it has to be created after all of them.
            cameraControl = cameraControlObject.Add<CameraControl>()
                .Set("Borders", new List<Vector2> { new Vector2(0, 40), new Vector2(20, 60), new Vector2(40, 80), new Vector2(50, 90), new Vector2(60, 100), new Vector2(68, 104) })
                .Set("IsLock", true)
                .Set("polygonCollider2D", polygon)
                .Set("BorderRange", borderRange)
                .Set("vCam", vcam)
                .Set("cinemachineConfiner2D", confiner);
            roots.AddRange(new[] { mainCamera, vcamObject, confinerShape, borderShape, cameraControlObject });
        }

        /// <summary>The player, Ambro, at x 5 on the floor; its clips' events stood in.</summary>
        protected void BuildPlayer()
        {
            // Centred at y -3, the 2-tall capsule below spans y -4 to -2, so the player starts
            // standing on the floor's top, at the camera's x of 5.
            GameObject ambro = Scene.Root("Ambro", 5, -3, Scene.Player);
            var rb = ambro.Add<Rigidbody2D>();
            rb.gravityScale = 3;
            var body = ambro.Add<CapsuleCollider2D>();
            body.size = new Vector2(0.8f, 2);
            Player = ambro.Add<Ambro>();
            Control = ambro.Add<PlayerControl>();
            Control.player = Player;

            // PhysicsCheck and TrailRenderer are fetched, not added, so they must already be on
            // ambro once Ambro and PlayerControl are on it; otherwise the next line throws.
            var check = ambro.GetComponent<PhysicsCheck>();
            // The capsule's half height is 1, so the bottom check sits at the feet. The side
            // checks at ±0.5 lie 0.1 past the capsule's 0.4 half width.
            check.bottomOffset = new Vector2(0, -1);
            check.LeftOffset = new Vector2(-0.5f, 0);
            check.RightOffset = new Vector2(0.5f, 0);
            check.checkRaduis = 0.2f;
            // Layer index n becomes the bit mask 1 << n, so only objects on the Ground layer count
            // as ground; attackLayer below is built the same way for Enemy.
            check.groundLayer = 1 << Scene.Ground;

            GameObject bodyObject = Scene.Child(ambro, "Body");
            var renderer = bodyObject.Add<SpriteRenderer>();
            renderer.sprite = new Sprite("Ambro");
            var animator = bodyObject.Add<Animator>();
            var playerAnimation = bodyObject.Add<PlayerAnimation>();
            GameObject attackArea = Scene.Child(bodyObject, "AttackArea", 0, 0, Scene.PlayerAttack);
            Attack attack = Scene.AttackArea(attackArea, 10, Scene.Enemy, 2f, 1.6f, 1f).Set("IsHitEffect", true).Set("IsShake", true);
            // The area starts inactive; only the Attack clip's events below show and hide it.
            attackArea.SetActive(false);

            var trail = ambro.GetComponent<TrailRenderer>();
            trail.Target = renderer;

            var brightness = new Material("PlayerFlash");
            brightness.SetFloat("_Brightness", 0.5f);
            playerAnimation.Set("mat", brightness).Set("player", Player).Set("AttackArea", attackArea);

            Ambro player = Player;
            player.rb2D = rb;
            player.m_Render = renderer;
            player.Anim = animator;
            player.physicsCheck = check;
            player.trailRenderer = trail;
            // The chained assignment sets both maxHealth and currentHealth to 100, so the player
            // starts at full health. walkSpeed and curSpeed below start equal the same way, at
            // 400.
            player.maxHealth = player.currentHealth = 100;
            player.invulnerabilityDuration = 1.0f;
            player.walkSpeed = player.curSpeed = 400;
            player.runSpeed = 600;
            player.attackLayer = 1 << Scene.Enemy;
            player.hurtSoundEffects.Add(new AudioClip("SE_AB_Hurt"));
            player.deathSoundEffects.Add(new AudioClip("SE_AB_Dead"));
            player.Set("control", Control).Set("m_Attack", attack).Set("Damage_List", new List<int> { 10, 15, 25 });
            player.OnAttack.AddListener(playerAnimation.PlayAttack);

            // What the player's clips do: the attack shows its area, then ends; the hurt state ends.
            var attackFinish = new AttackFinish();
            var hurtAnimation = new HurtAnimation();
            var clips = new RuntimeAnimatorController();
            // On the Attack clip, the area and its sound start at 0.1 s and the area hides at 0.25
            // s, so it is live for 0.15 s; the attack finishes at 0.35 s.
            clips.AddEvent("Attack", null, 0.1f, "ShowAttackArea");
            clips.AddEvent("Attack", null, 0.1f, "Arm_0_Atk_0_SE");
            clips.AddEvent("Attack", null, 0.25f, "HideAttackArea");
            // Calls the attack's exit logic directly at 0.35 s, with a default state info and
            // layer 0.
            clips.AddEvent("Attack", null, 0.35f, a => attackFinish.OnStateExit(a, default, 0));
            clips.AddEvent("Hurt", null, 0.3f, a => hurtAnimation.OnStateExit(a, default, 0));
            clips.AddEvent("IsRush", true, 0f, "RushSE");
            animator.runtimeAnimatorController = clips;
            // Only the root goes into roots; its Body and AttackArea children come with it.
            roots.Add(ambro);
        }
    }
}
