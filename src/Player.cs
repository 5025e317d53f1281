/*
 * Moves the player across GridManager's grid on swipes, under a MonsterLove state machine whose
 * Wait_Update runs while in Wait. A swipe fetches the grids to pass in that direction. Move and
 * EndMove then tween through them one 0.1 s hop at a time, updating row and col after each hop,
 * and return to Wait when the list runs out. Show and Hide scale the mesh in and out and switch
 * between Wait and NonActive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MonsterLove.StateMachine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine.U2D;
using System;

#region Player

public class Player : Singleton<Player> {
	public enum States
	{
		NonActive, Wait, Moving, Pause
	}
	public int row, col;

	public int MoveCounter { get{ return moveCounter; }set{ moveCounter = value; } }

	[SerializeField]
	List<Grid> moviableGrid;
	Transform mesh;
	Animator animator;
    public void Init(int r, int c)
    {
        row = r;col = c;
      

        // Only snaps the position to the grid; the state is left as it is.
        var grid= GridManager.Instance.GetGrid(r, c);
        transform.position = grid.transform.position;

    }
	void Start () {
		// Starting in NonActive keeps Wait_Update from reading swipes until Show completes.
		fsm = StateMachine<States>.Initialize(this);
		fsm.ChangeState(States.NonActive);
        mesh = transform.Find("mesh");
        mesh.gameObject.SetActive(false);

        animator = mesh.GetComponent<Animator>();
        PlayAnimation("idle");
	}

    int moveCounter;
    bool isPause;
    public States state;

    #region State machine
    public StateMachine<States> fsm;

    void Wait_Enter()
    {
        
    }
    void Wait_Update()
    {
        // Only one direction is taken per frame, checked in the order left, right, up, down.
        if (SwipeManager.IsSwipingLeft())
        {


            Move(Direction.Left);
        }
        else if (SwipeManager.IsSwipingRight())
        {

            Move(Direction.Right);
        }
        else if (SwipeManager.IsSwipingUp())
        {

            Move(Direction.Up);
        }
        else if (SwipeManager.IsSwipingDown())
        {
            Move(Direction.Down);
        }
        else
            return;
    }

    #endregion

    void Move(Direction dir)
    {
        moviableGrid = GridManager.Instance.GetMovableGrids(dir, row, col);
        // An empty list leaves the state at Wait, so the player only turns and plays the hit
        // animation.
        if (moviableGrid.Count <= 0)
        {
            Debug.Log("can't move");
            Face(dir);
            PlayAnimation("hit");
            return;
        }
        fsm.ChangeState(States.Moving);
        Face(dir);
        PlayAnimation("move");

        transform.DOMove(moviableGrid[0].transform.position, 0.1f).SetEase(Ease.Linear).OnComplete(EndMove);
        // The counter rises once per swipe that moves, however many grids the chain covers.
        moveCounter++;
    }

    void EndMove()
    {

        var grid= moviableGrid[0];
        grid.OnRemoveItem();
        grid.OnBump();
        row = grid.Row;
        col = grid.Col;
        // Removing the reached grid keeps the next target at index 0. A swipe over three grids
        // makes three 0.1 s hops, 0.3 s in all, calling OnRemoveItem and OnBump on each grid.
        moviableGrid.Remove(grid);
       
        
        if (moviableGrid.Count <= 0)
        {
            
            fsm.ChangeState(States.Wait);
            PlayAnimation("hit");
            return;
        }
        transform.DOMove(moviableGrid[0].transform.position, 0.1f).SetEase(Ease.Linear).OnComplete(EndMove);
    }

	public void Pause()
	{
        // Wait_Update does not run while in Pause, so swipes are ignored; Resume goes to Wait
        // whatever the state was before.
        fsm.ChangeState (States.Pause);
	}

	public void Resume()
	{
        fsm.ChangeState(States.Wait);
	}

    void PlayAnimation(string id )
    {
        switch (id)
        {
            case "idle":
                animator.SetTrigger("OnIdle");
                break;
            case "move":
                animator.SetTrigger("OnMove");
                break;
            case "hit":
                animator.SetTrigger("OnHit");
                break;
            case "eat":
                break;
            default:
                break;
        }
    }

    public void Hide()
    {
        // Kills tweens still running on the mesh, such as a pending Show scale or its delayed
        // activation, before hiding it.
        DOTween.Kill(mesh);
        mesh.gameObject.SetActive(false);
        fsm.ChangeState(States.NonActive);
        mesh.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// The mesh is turned on after delay by a separate call on the mesh, while the scale tween waits
    /// the same delay; the state becomes Wait only once it reaches full size.
    /// </summary>
    public void Show(float delay=0)
    {
        mesh.localScale = Vector3.zero;
        mesh.localEulerAngles = Vector3.zero;
        DOVirtual.DelayedCall(delay, () =>
        {
            mesh.gameObject.SetActive(true);
        }).SetTarget(mesh);
        mesh.DOScale(Vector3.one, 0.35f).SetEase(Ease.OutBack).SetDelay(delay).OnComplete(()=>
            {
                fsm.ChangeState(States.Wait);


            });
    }

    void Face(Direction dir)
    {
        // Down is the mesh's rest rotation, the same one Show resets to. Up turns it 180 degrees,
        // and Left and Right turn it 90 degrees in opposite directions.
        switch (dir)
        {
            case Direction.Up:
                mesh.localEulerAngles = new Vector3(0, -180, 0);
                break;
            case Direction.Down:
                mesh.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case Direction.Left:
                mesh.localEulerAngles = new Vector3(0, 90, 0);
                break;
            case Direction.Right:
                mesh.localEulerAngles = new Vector3(0, -90, 0);
                break;
            default:
                break;
        }
    }

}
#endregion
