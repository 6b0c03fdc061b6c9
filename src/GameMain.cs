/*
 * Runs a sliding-block puzzle on a width by height grid of Block cells, where a colorize of 0
 * marks an empty cell and 1 to 4 a colour. An arrow key or swipe slides all blocks to one side and
 * sets fieldIsMove to lock input. Timed coroutines then remove groups of four or more joined
 * blocks of one colour, drop the two previewed blocks on random empty cells, roll new previews,
 * check again for groups and finally unlock input. Each removed block adds one point to
 * VariableManager.currentScore, and taking the last empty cell saves a new game, pauses and hands
 * over to gameButtonListener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameMain : MonoBehaviour 
{
	public SaveLoad saveLoad;
	public GameButtonListener gameButtonListener;
	
	/// <summary>
	/// When true, Update and OnSwipe ignore all input; EndGame sets it once the board is full.
	/// </summary>
	public bool pauseGame;
	
	public Transform blockClone;
	
	public int width = 6;
	public int height = 6;
	
	/// <summary>
	/// Indexed [x, y]; each cell's Block is created once in Start and then filled or cleared in
	/// place, so a move copies fields from one cell to another instead of swapping objects.
	/// </summary>
	public Block[,] blocks;
	
	/// <summary>
	/// Count of occupied cells: raised when a block is placed and lowered as soon as a removal
	/// starts; reaching width * height ends the game.
	/// </summary>
	public int counterAllBlocks;
	
	public tk2dSprite nextBlock1;
	public tk2dSprite nextBlock2;
	
	/// <summary>
	/// Colours (1 to 4) shown in the preview sprites and placed by the next AddNextBlocksOnField.
	/// </summary>
	public int nextBlock1Color;
	public int nextBlock2Color;
	
	TweenAlpha taNextBlock1;
	TweenAlpha taNextBlock2;
	
	TweenScale2dtk tsNextBlock1;
	TweenScale2dtk tsNextBlock2;
	
	public tk2dTextMesh labelScore;
	
	bool isDeleteBlock;
	
	/// <summary>
	/// Set by SettingBlock when any block slides and cleared only at the end of
	/// WaitBeforeGenerateNewBlocks, so one move plays its whole timed chain before the next input
	/// is read.
	/// </summary>
	bool fieldIsMove;
	
	public AudioSource _audioSource;
	
	public AudioClip acSwipe;
	public AudioClip[] acBing;

	/// <summary>
	/// Blocks removed since the last SoundOnDelete finished; DeleteBlockOnEdge raises it,
	/// SoundOnDelete caps it and resets it.
	/// </summary>
	int calculateBlockInOneMove;
	
	/// <summary>
	/// Size of the group MatchColor is walking; FindFourBlocks sets it to 1 for the starting cell.
	/// </summary>
	int counterMatchBlocks;
	
	void Start () 
	{
		taNextBlock1 = nextBlock1.GetComponent<TweenAlpha>();
		taNextBlock2 = nextBlock2.GetComponent<TweenAlpha>();
		
		tsNextBlock1 = nextBlock1.GetComponent<TweenScale2dtk>();
		tsNextBlock2 = nextBlock2.GetComponent<TweenScale2dtk>();
		
		blocks = new Block[width,height];
		for (int i = 0; i < width; i++) 
		{
			for (int j = 0; j < height; j++) 
			{
				blocks[i,j] = ScriptableObject.CreateInstance<Block>();
			}	
		}
		
		labelScore.text = VariableManager.currentScore.ToString();
		
		GenerateNextBlocks();
		
		if (VariableManager.continueGame)
		{
			LoadField();
		} else
		{
			// A new game starts with four blocks of random colour at random cells.
			AddBlockOnField(-1, -1, -1);
			AddBlockOnField(-1, -1, -1);
			AddBlockOnField(-1, -1, -1);
			AddBlockOnField(-1, -1, -1);
		}
	}

	void Update()
	{
		if (fieldIsMove || pauseGame)
		{
			return;
		}
		
		isDeleteBlock = false;
		
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			MoveFieldUpNew();
		} else if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			MoveFieldDownNew();
		} else if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			MoveFieldLeftNew();
		} else if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			MoveFieldRightNew();
		}
	}

	#region SwipeEvent
	void OnSwipe(SwipeGesture gesture) 
	{
		if (fieldIsMove || pauseGame)
		{
			return;
		}
		
		if (gesture.Direction == FingerGestures.SwipeDirection.Up) 
		{
			MoveFieldUpNew();
		} else if (gesture.Direction == FingerGestures.SwipeDirection.Down) 
		{
			MoveFieldDownNew();
		}
		if (gesture.Direction == FingerGestures.SwipeDirection.Left) 
		{
			MoveFieldLeftNew();
		} else if (gesture.Direction == FingerGestures.SwipeDirection.Right) 
		{
			MoveFieldRightNew();
		}
	}
	#endregion
	
	
	void LoadField()
	{
		List<object> l = saveLoad.LoadFieldData("field_data");
		foreach(Dictionary<string,object> data in l) 
		{
			// Each saved entry holds the cell as "x:y" under "b" and its colour under "c".
			string[] s = data["b"].ToString().Split(':');
			AddBlockOnField(int.Parse(s[0]), int.Parse(s[1]), int.Parse(data["c"].ToString()));
		}  
	}
	
	public void AddBlockOnField(int xPos, int yPos, int setColor)
	{
		// A colour of 0 is an empty cell, so nothing is placed.
		if (setColor == 0)
		{
			return;
		}
		
		bool setCell = false;
		
		// A coordinate of -1 is drawn at random again on each pass, and the loop repeats until the
		// chosen cell is empty.
		do {
			int i;
			if (xPos == -1)
			{
				i = Random.Range(0, width);
			} else
			{
				i = xPos;
			}
			int j;
			if (yPos == -1)
			{
				j = Random.Range(0, height);
			} else
			{
				j = yPos;
			}
			
			if (blocks[i,j].colorize == 0) 
			{
				
				counterAllBlocks++;
				
				// StartCoroutine runs EndGame up to its first yield here, so the game is saved and
				// paused before this last block is even drawn.
				if (counterAllBlocks == width * height) 
				{
					CheckForEndGame();
				}

				setCell = true;
				
				if (setColor == -1)
				{
					// Random.Range with ints excludes the upper bound, giving colours 1 to 4.
					blocks[i,j].colorize = Random.Range(1, 5);
				} else
				{
					blocks[i,j].colorize = setColor;
				}
				
				// The block's world position equals its grid coordinates, and its name records
				// them as "i:j".
				Transform _transform = Instantiate(blockClone, new Vector3(i, j, 0f), Quaternion.identity) as Transform;
				
				_transform.GetComponent<tk2dSprite>().SetSprite("block_" + blocks[i,j].colorize);
				
				_transform.name = i + ":" + j;
				
				blocks[i,j]._transform = _transform;
				blocks[i,j]._tweenPosition = _transform.GetComponent<TweenPosition>();
				_transform.GetComponent<TweenScale2dtk>().PlayForward();
			}
		}
		while (!setCell);
	}
	
	void SettingBlock(int i, int j, Vector3 topPosition)
	{
		// Only the object is animated from the old cell to the target; the Block data is moved
		// separately by ReinitializeBlocks.
		blocks[i,j]._tweenPosition.from = new Vector3(i, j, 0f);
		blocks[i,j]._tweenPosition.to = topPosition;
		blocks[i,j]._tweenPosition.ResetToBeginning();
		blocks[i,j]._tweenPosition.PlayForward();
		
		fieldIsMove = true;
	}
	
	/// <summary>
	/// Packs each column toward the top row (largest j), keeping the order of blocks; they only
	/// slide and never merge. For example, with height 6 and blocks at j = 1 and j = 3, the block
	/// at 3 moves to 5 and the one at 1 moves to 4.
	/// </summary>
	void MoveFieldUpNew()
	{
		Vector3 topPosition = Vector3.zero;
		
		for (int i = 0; i < width; i++) 
		{
			topPosition = new Vector3(i, height - 1, 0f);
			for (int j = height - 1; j >= 0; j--) 
			{
				if (blocks[i,j].colorize > 0)
				{
					// A block already at its target stays put, but the target still steps down
					// past it.
					if (j < topPosition.y)
					{
						SettingBlock(i, j, topPosition);
						ReinitializeBlocks(i, (int)topPosition.y, i, j);
					}
					topPosition = new Vector3(i, topPosition.y - 1, 0f);
				}
			}
		}
		
		// If nothing could slide, fieldIsMove is still false and the move has no effect: no new
		// blocks, no sound.
		if (fieldIsMove)
		{
			StartCoroutine(FindFourBlocks());
			StartCoroutine(AddNextBlocksOnField());
			
			_audioSource.PlayOneShot(acSwipe);
		}
	}
	
	/// <summary>
	/// Same as MoveFieldUpNew, but packs each column toward j = 0.
	/// </summary>
	void MoveFieldDownNew()
	{
		Vector3 topPosition = Vector3.zero;
		
		for (int i = 0; i < width; i++) 
		{
			topPosition = new Vector3(i, 0, 0f);
			for (int j = 0; j < height; j++) 
			{
				if (blocks[i,j].colorize > 0)
				{
					if (j > topPosition.y)
					{
						SettingBlock(i, j, topPosition);
						ReinitializeBlocks(i, (int)topPosition.y, i, j);
					}
					topPosition = new Vector3(i, topPosition.y + 1, 0f);
				}
			}
		}
		
		if (fieldIsMove)
		{
			StartCoroutine(FindFourBlocks());
			StartCoroutine(AddNextBlocksOnField());
			
			_audioSource.PlayOneShot(acSwipe);
		}
	}
	
	/// <summary>
	/// Packs each row toward the last column; the outer loop runs over rows, so cells are read as
	/// blocks[j, i].
	/// </summary>
	void MoveFieldRightNew()
	{
		Vector3 topPosition = Vector3.zero;
		
		for (int i = 0; i < height; i++) 
		{
			topPosition = new Vector3(width - 1, i, 0f);
			for (int j = width - 1; j >= 0; j--) 
			{
				if (blocks[j,i].colorize > 0)
				{
					if (j < topPosition.x)
					{
						SettingBlock(j, i, topPosition);
						ReinitializeBlocks((int)topPosition.x, i, j, i);
					}
					topPosition = new Vector3(topPosition.x - 1, i, 0f);
				}
			}
		}
		
		if (fieldIsMove)
		{
			StartCoroutine(FindFourBlocks());
			StartCoroutine(AddNextBlocksOnField());
			
			_audioSource.PlayOneShot(acSwipe);
		}
	}
	
	/// <summary>
	/// Packs each row toward column 0.
	/// </summary>
	void MoveFieldLeftNew()
	{
		Vector3 topPosition = Vector3.zero;
		
		for (int i = 0; i < height; i++) 
		{
			topPosition = new Vector3(0, i, 0f);
			for (int j = 0; j < width; j++) 
			{
				if (blocks[j,i].colorize > 0)
				{
					if (j > topPosition.x)
					{
						SettingBlock(j, i, topPosition);
						ReinitializeBlocks((int)topPosition.x, i, j, i);
					}
					topPosition = new Vector3(topPosition.x + 1, i, 0f);
				}
			}
		}
		
		if (fieldIsMove)
		{
			StartCoroutine(FindFourBlocks());
			StartCoroutine(AddNextBlocksOnField());
			
			_audioSource.PlayOneShot(acSwipe);
		}
	}
	
	IEnumerator FindFourBlocks()
	{
		// The wait gives the slide tweens time to play before the grid is scanned.
		yield return new WaitForSeconds(0.26f);
		
		for (int i = 0; i < width; i++) 
		{
			for (int j = 0; j < height; j++) 
			{
				if (blocks[i,j].colorize > 0)
				{
					// A group smaller than four has its dirty flags reset by MatchColor, so each
					// of its other cells starts a fresh walk of the same group.
					counterMatchBlocks = 1;
					MatchColor(i, j, 0);
					
					if (counterMatchBlocks >= 4)
					{
						DestroyDirtBlocks();
					}
				}
			}
		}
		
		// A single SoundOnDelete covers all the groups removed in this pass. It reads
		// calculateBlockInOneMove itself. DeleteBlockOnEdge has already counted every removed block
		// before its first yield.
		if (calculateBlockInOneMove > 0)
		{
			StartCoroutine(SoundOnDelete(calculateBlockInOneMove));
		}
	}
	
	/// <summary>
	/// Flood fill over same-coloured neighbours: marks each visited cell dirty and adds one to
	/// counterMatchBlocks for each matching neighbour it steps to. oldDirection is 0 on the first
	/// call, otherwise the direction that leads back to the caller, and that side is not checked
	/// again. detectUp and detectDown move along i, detectLeft and detectRight along j.
	/// </summary>
	void MatchColor(int i, int j, int oldDirection) 
	{
		if (!blocks[i,j].dirty)
		{
			blocks[i,j].dirty = true;
			int s = blocks[i,j].colorize;
			
			if (oldDirection != 1 && detectUp(i) > -1)
			{
				if (blocks[detectUp(i),j].colorize == s)
				{
					counterMatchBlocks++;
					
					MatchColor(detectUp(i), j, 2);
				}
			}
			
			if (oldDirection != 2 && detectDown(i) > -1)
			{
				if (blocks[detectDown(i),j].colorize == s)
				{
					counterMatchBlocks++;
					
					MatchColor(detectDown(i), j, 1);
				}
			}
			
			if (oldDirection != 3 && detectLeft(j) > -1)
			{
				if (blocks[i,detectLeft(j)].colorize == s)
				{
					counterMatchBlocks++;
					
					MatchColor(i, detectLeft(j), 4);
				}
			}
			
			if (oldDirection != 4 && detectRight(j) > -1)
			{
				if (blocks[i,detectRight(j)].colorize == s)
				{
					counterMatchBlocks++;
					
					MatchColor(i, detectRight(j), 3);
				}
			}

			// Only the first call decides: a group under four has every dirty flag in the grid
			// cleared, while a group of four or more keeps its flags for DestroyDirtBlocks.
			if (oldDirection == 0)
			{
				if (counterMatchBlocks < 4)
				{
					for (int x = 0; x < width; x++) 
					{
						for (int y = 0; y < height; y++) 
						{
							blocks[x,y].dirty = false;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the neighbouring index, or -1 when it would leave the grid; detectUp and detectDown
	/// bound the first index by 0 and width, detectLeft and detectRight bound the second by 0 and
	/// height.
	/// </summary>
	int detectUp(int number)
	{
		if (number - 1 < 0)
		{
			return -1;
		}
		return number - 1;
	}
	
	int detectDown(int number)
	{
		if (number + 1 >= width)
		{
			return -1;
		}
		return number + 1;
	}
	
	int detectLeft(int number)
	{
		if (number - 1 < 0)
		{
			return -1;
		}
		return number - 1;
	}
	
	int detectRight(int number)
	{
		if (number + 1 == height)
		{
			return -1;
		}
		return number + 1;
	}
	
	/// <summary>
	/// Removes every cell still marked dirty, which is each group of four or more that
	/// FindFourBlocks found.
	/// </summary>
	void DestroyDirtBlocks()
	{
		for (int i = 0; i < width; i++) 
		{
			for (int j = 0; j < height; j++) 
			{
				if (blocks[i,j].dirty)
				{
					StartCoroutine(DeleteBlockOnEdge(blocks[i,j]._transform.gameObject));
					blocks[i,j].Clear();
				}
			}
		}
	}
	
	
	/// <summary>
	/// The counters change before the yield, so they are already updated when FindFourBlocks ends
	/// its scan; the object is destroyed and the point scored 0.26 s later.
	/// </summary>
	IEnumerator DeleteBlockOnEdge(GameObject go)
	{
		counterAllBlocks--;
		
		calculateBlockInOneMove++;
		
		yield return new WaitForSeconds(0.26f);
		
		Destroy(go);
		VariableManager.currentScore += 1;
		labelScore.text = VariableManager.currentScore.ToString();
	}
	
	IEnumerator SoundOnDelete(int counter)
	{
		yield return new WaitForSeconds(0.1f);
		
		// At most six clips play, one per removed block, using acBing indexes 0 to 5; for example,
		// nine removed blocks give six clips 0.1 s apart.
		if (calculateBlockInOneMove > 6)
		{
			calculateBlockInOneMove = 6;
		}
		
		for (int i = 0; i < calculateBlockInOneMove; i++) 
		{
			_audioSource.PlayOneShot(acBing[i]);
			yield return new WaitForSeconds(0.1f);
		}
		
		calculateBlockInOneMove = 0;
	}
	
	/// <summary>
	/// Moves a cell's data from block2 to block1; every field is copied before the source is
	/// cleared, so nothing is lost.
	/// </summary>
	void ReinitializeBlocks(int block1_i, int block1_j, int block2_i, int block2_j)
	{
		blocks[block1_i,block1_j]._transform = blocks[block2_i,block2_j]._transform;
		blocks[block1_i,block1_j]._tweenPosition = blocks[block2_i,block2_j]._tweenPosition;
		blocks[block1_i,block1_j].tweenPositionUpdate = blocks[block2_i,block2_j].tweenPositionUpdate;
		blocks[block1_i,block1_j].colorize = blocks[block2_i,block2_j].colorize;
		blocks[block1_i,block1_j].dirty = blocks[block2_i,block2_j].dirty;
		blocks[block1_i,block1_j].destroy = blocks[block2_i,block2_j].destroy;
		
		blocks[block2_i,block2_j].Clear();
	}

	
	/// <summary>
	/// Runs 0.76 s after the move; the count is checked before each drop, so a board with one empty
	/// cell gets only the first previewed colour.
	/// </summary>
	IEnumerator AddNextBlocksOnField()
	{
		yield return new WaitForSeconds(0.76f);
		
		bool addBlock = false;
		
		if (counterAllBlocks < width * height) 
		{
			AddBlockOnField(-1, -1, nextBlock1Color);
			addBlock = true;
		}
		if (counterAllBlocks < width * height) 
		{
			AddBlockOnField(-1, -1, nextBlock2Color);
			addBlock = true;
		}

		if (addBlock)
		{
			StartCoroutine(WaitBeforeGenerateNewBlocks());
		}
	}
	
	/// <summary>
	/// From the move, previews drop at 0.76 s, new previews show at 1.41 s, the second match scan
	/// runs at 1.67 s and input unlocks at 1.69 s, because the 0.28 s wait outlasts the 0.26 s
	/// delay in FindFourBlocks.
	/// </summary>
	IEnumerator WaitBeforeGenerateNewBlocks()
	{
		tsNextBlock1.ResetToBeginning();
		tsNextBlock1.PlayForward();
		tsNextBlock2.ResetToBeginning();
		tsNextBlock2.PlayForward();

		yield return new WaitForSeconds(0.65f);
		
		GenerateNextBlocks();
		
		StartCoroutine(FindFourBlocks());
		
		yield return new WaitForSeconds(0.28f);
		
		fieldIsMove = false;
	}
	
	/// <summary>
	/// Rolls each preview colour (1 to 4), shows it, resets its scale to the scale tween's start
	/// value and replays its fade.
	/// </summary>
	void GenerateNextBlocks()
	{
		nextBlock1Color = Random.Range(1, 5);
		nextBlock1.SetSprite("block_" + nextBlock1Color);
		nextBlock1.scale = tsNextBlock1.from;
		taNextBlock1.ResetToBeginning();
		taNextBlock1.PlayForward();

		nextBlock2Color = Random.Range(1, 5);
		nextBlock2.SetSprite("block_" + nextBlock2Color);
		nextBlock2.scale = tsNextBlock2.from;
		taNextBlock2.ResetToBeginning();
		taNextBlock2.PlayForward();
	}
	
	void CheckForEndGame()
	{
		StartCoroutine(EndGame());
	}
	
	IEnumerator EndGame()
	{
		// Saving and pausing happen at once; the end screen follows 0.5 s later.
		saveLoad.SaveNewGame();
		
		pauseGame = true;
		
		yield return new WaitForSeconds(0.5f);
		
		gameButtonListener.EndGame();
	}
	
	void OnApplicationQuit()
	{
		saveLoad.SaveAllFieldData();
	}

	public delegate bool Callback();
}
