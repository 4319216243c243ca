/*
 * Records a game session turn by turn and converts it to and from JSON. During play,
 * StartRecordingActions opens a turn's action list, RecordAction appends to it and
 * EndRecordingAction stores it, while SaveState snapshots the board and the three gem pairs as
 * evolution levels. EncodeToJSON flattens all of this into a Hashtable for MiniJSON, and the
 * string constructor reverses it, reading either raw JSON or an ES2 file named with '.dat'. Boards
 * are 10 rows by 6 columns in both directions of that conversion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class ABLReplay {
    /// <summary>
    /// Actions are saved by name and read back with Enum.Parse, so renaming a member stops older
    /// saved replays from loading.
    /// </summary>
    public enum Action {
        MoveLeft, MoveRight, Rotate, Swap, Drop
    }

    public string seed;
    /// <summary>
    /// One inner list per turn, in the order EndRecordingAction stored them.
    /// </summary>
    public List<List<Action>> turnActionsList;
    /// <summary>
    /// Each snapshot is rows by columns of evolution levels, with -1 for an empty cell; one entry
    /// per SaveState call.
    /// </summary>
    public List<int[,]> boardStates;
    /// <summary>
    /// Each array holds the two evolution levels of a pair, one entry per SaveState call; the
    /// reserved list uses -1, -1 when nothing is reserved.
    /// </summary>
    public List<int[]> nextGems;
    public List<int[]> selectedGems;
    public List<int[]> reservedGems;
    public int score;
    public int randomCallCount;
    public int evolutionLevel;
    public int maxChain;
    public string shortDate;
    public string fullDate;
    public string version;

    /// <summary>
    /// Null until StartRecordingActions runs, so RecordAction must not be called before it.
    /// </summary>
    protected List<Action> currentTurnActions;

    public ABLReplay() {
        turnActionsList = new List<List<Action>>();
        boardStates = new List<int[,]>();
        nextGems = new List<int[]>();
        selectedGems = new List<int[]>();
        reservedGems = new List<int[]>();
    }

    /// <summary>
    /// When isJson is true the argument is the JSON text itself; otherwise '.dat' is appended and
    /// the file is loaded through ES2. An empty string only logs an error and leaves every list
    /// empty.
    /// </summary>
    public ABLReplay(string jsonOrFileName, bool isJson = false) : this() {
        var jsonString = string.Empty;
        if (isJson) {
            jsonString = jsonOrFileName;
        } else {
            jsonString = ES2.Load<string>(jsonOrFileName + ".dat");
        }
        
        if (jsonString != string.Empty) {
            var decoded = MiniJSON.JsonDecode(jsonString) as Hashtable;

            seed = decoded["seed"] as string;
            // Numbers come back from the decoder as boxed floats, so each is unboxed as float and
            // then truncated to int; unboxing straight to int would throw.
            score = (int)(float)decoded["score"];
            randomCallCount = (int)(float)decoded["randomCallCount"];
            evolutionLevel = (int)(float)decoded["evolutionLevel"];
            shortDate = decoded["shortDate"] as string;
            fullDate = decoded["fullDate"] as string;
            // maxChain may be absent from the JSON; then the field stays 0.
            if (decoded["maxChain"] != null) {
                maxChain = (int)(float)decoded["maxChain"];
            }

            var actions = decoded["actions"] as ArrayList;
            for (int i = 0; i < actions.Count; i ++) {
                var turn = actions[i] as ArrayList;
                var turnActions = new List<Action>();
                for (int j = 0; j < turn.Count; j ++) {
                    turnActions.Add((Action)Enum.Parse(typeof(Action), turn[j] as string));
                }
                turnActionsList.Add(turnActions);
            }

            var nGems = decoded["nextGems"] as ArrayList;
            for (int i = 0; i < nGems.Count; i ++) {
                var gem = nGems[i] as ArrayList;
                // ToArray(typeof(float)) needs every element to be a float; ConvertAll then
                // truncates each, so [3.0, 5.0] becomes {3, 5}.
                var gemAsArr = Array.ConvertAll((float[])gem.ToArray(typeof(float)), element => (int)element);
                nextGems.Add(gemAsArr);
            }
            
            var sGems = decoded["selectedGems"] as ArrayList;
            for (int i = 0; i < sGems.Count; i ++) {
                var gem = sGems[i] as ArrayList;
                var gemAsArr = Array.ConvertAll((float[])gem.ToArray(typeof(float)), element => (int)element);
                selectedGems.Add(gemAsArr);
            }
            
            var rGems = decoded["reservedGems"] as ArrayList;
            for (int i = 0; i < rGems.Count; i ++) {
                var gem = rGems[i] as ArrayList;
                var gemAsArr = Array.ConvertAll((float[])gem.ToArray(typeof(float)), element => (int)element);
                reservedGems.Add(gemAsArr);
            }
            
            var board = decoded["board"] as ArrayList;
            for (int i = 0; i < board.Count; i ++) {
                var boardAsBoardRawArr = board[i] as ArrayList;
                // Each board is stored flat in row-major order: cell (j, k) sits at index j * 6 +
                // k, so row 2, column 3 is index 15.
                var mapToArr = new int[10, 6];
                for (int j = 0; j < 10; j ++) {
                    for (int k = 0; k < 6; k ++) {
                        mapToArr[j, k] = (int)(float)boardAsBoardRawArr[j * 6 + k];
                    }
                }
                boardStates.Add(mapToArr);
            }
        } else {
            Debug.LogError("Cannot get a json string");
        }
    }
    
    /// <summary>
    /// PlayerPrefs keys used by SaveSessionTemp to hold an unfinished session and its mode.
    /// </summary>
    public static readonly string TEMP_STATE_KEY = "tempSessionReplay";
    public static readonly string TEMP_MODE_KEY = "tempSessionMode";
    
    public void StartRecordingActions() {
        // A new list is made for each turn, because the previous list object has already been
        // stored in turnActionsList.
        currentTurnActions = new List<Action>();
    }

    /// <summary>
    /// Appends one snapshot to each of the four snapshot lists, so they grow in step. The selected
    /// and next pairs must each hold at least two gems; the reserved list may be empty.
    /// </summary>
    public void SaveState(ABLBoard board, List<ABLGem> selectedGems, List<ABLGem> reservedGems, List<ABLGem> nextGems) {
        var state = new int[board.rowMaximum, board.columnMaximum];
        for (int i = 0; i < board.rowMaximum; i ++) {
            for (int j = 0; j < board.columnMaximum; j ++) {
                var gem = board.GetGemAt(i, j);
                state[i, j] = gem == null ? -1 : gem.EvolutionLevel;
            }
        }
        boardStates.Add(state);
        
        var sGems = new int[] { selectedGems[0].EvolutionLevel, selectedGems[1].EvolutionLevel, };
        int[] rGems;
        if (reservedGems.Count > 0) {
            rGems = new int[] { reservedGems[0].EvolutionLevel, reservedGems[1].EvolutionLevel };
        } else {
            rGems = new int[] { -1, -1, };
        }
        var nGems = new int[] { nextGems[0].EvolutionLevel, nextGems[1].EvolutionLevel, };

        this.selectedGems.Add(sGems);
        this.reservedGems.Add(rGems);
        this.nextGems.Add(nGems);
    }
    
    public void RecordMaximumChain(int chain) {
        // Keeps only the largest chain seen so far.
        if (chain > this.maxChain) {
            this.maxChain = chain;
        }
    }
    
    public void RecordAction(Action action) {
        currentTurnActions.Add(action);
    }
    
    /// <summary>
    /// Before the first StartRecordingActions this does nothing; each turn needs its own
    /// StartRecordingActions, otherwise the same list object is stored again.
    /// </summary>
    public void EndRecordingAction() {
        if (currentTurnActions != null) {
            turnActionsList.Add(currentTurnActions);
        }
    }
    
    /// <summary>
    /// Writes only the summary fields. Both dates come from the current clock rather than from
    /// shortDate and fullDate, so encoding stamps the time of saving; the "s" format gives the
    /// sortable date-and-time form.
    /// </summary>
    public string EncodeMetadataToJSON() {
        var target = new Hashtable();
        target["seed"] = seed;
        target["score"] = score;
        target["randomCallCount"] = randomCallCount;
        target["evolutionLevel"] = evolutionLevel;
        target["maxChain"] = maxChain;
        target["shortDate"] = System.DateTime.Now.ToString("yyyy/MM/dd");
        target["fullDate"] = System.DateTime.Now.ToString("s");
        return MiniJSON.JsonEncode(target);
    }

    /// <summary>
    /// Produces the full form that the string constructor reads back, with the same keys and the
    /// game's version added.
    /// </summary>
    public string EncodeToJSON() {
        var target = new Hashtable();
        target["seed"] = seed;
        target["score"] = score;
        target["randomCallCount"] = randomCallCount;
        target["evolutionLevel"] = evolutionLevel;
        target["maxChain"] = maxChain;
        target["shortDate"] = System.DateTime.Now.ToString("yyyy/MM/dd");
        target["fullDate"] = System.DateTime.Now.ToString("s");
        target["version"] = ABLGameProfile.VERSION;

        var boardAsArrs = new ArrayList();
        for (int i = 0; i < boardStates.Count; i ++) {
            var boardValues = new ArrayList();
            // Boards are written as 10 by 6 here, the same flat row-major layout the constructor
            // reads back.
            for (int j = 0; j < 10; j ++) {
                for (int k = 0; k < 6; k ++) {
                    boardValues.Add(boardStates[i][j, k]);   
                }
            }
            boardAsArrs.Add(boardValues);
        }
        target["board"] = boardAsArrs;

        var selectedGems = new ArrayList();
        for (int i = 0; i < this.selectedGems.Count; i ++) {
            var gems = new ArrayList();
            for (int j = 0; j < 2; j ++) {
                gems.Add(this.selectedGems[i][j]);
            }
            selectedGems.Add(gems);
        }
        target["selectedGems"] = selectedGems;
        
        var reservedGems = new ArrayList();
        for (int i = 0; i < this.reservedGems.Count; i ++) {
            var gems = new ArrayList();
            for (int j = 0; j < 2; j ++) {
                gems.Add(this.reservedGems[i][j]);
            }
            reservedGems.Add(gems);
        }
        target["reservedGems"] = reservedGems;

        var nextGems = new ArrayList();
        for (int i = 0; i < this.nextGems.Count; i ++) {
            var gems = new ArrayList();
            for (int j = 0; j < 2; j ++) {
                gems.Add(this.nextGems[i][j]);
            }
            nextGems.Add(gems);
        }
        target["nextGems"] = nextGems;

        var valuesArr = new ArrayList();
        // Each action is written by name, which is what Enum.Parse in the constructor expects.
        for (int i = 0; i < turnActionsList.Count; i ++) {
            var turnActions = turnActionsList[i];
            var actions = new ArrayList();
            for (int j = 0; j < turnActions.Count; j ++) {
                actions.Add(turnActions[j].ToString());
            }
            valuesArr.Add(actions);
        }

        target["actions"] = valuesArr;
        return MiniJSON.JsonEncode(target);
    }
    
    /// <summary>
    /// Stores the full JSON and the mode, as its enum integer, under the two temporary PlayerPrefs
    /// keys.
    /// </summary>
    public void SaveSessionTemp(ABLSceneGame.GameMode gameMode) {
        var encoded = EncodeToJSON();
        PlayerPrefs.SetString(TEMP_STATE_KEY, encoded);
        PlayerPrefs.SetInt(TEMP_MODE_KEY, (int)gameMode);
    }
}
