/*
 * Finds a walking route for a unit across an integer cell grid and reduces it to a list of turning
 * cells. map_ShortestPath_1_FillFullPath is the entry point: it shifts an occupied target to a
 * free neighbor, then walks greedily from source to target with backtracking, keeping the live
 * trail in arrSp1. On success, pass 2 walks that trail back from target to source, cutting across
 * trail cells that touch, smooths and trims the result into arrSp2. Pass 3 then keeps only cells
 * where the step direction changes, in arrSp3_Corners. Occupancy comes from the unit cell
 * coordinates that updateCellPos writes from world positions.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Path state lives in shared fields that each query rebuilds, so one instance serves one path
/// query at a time.
/// </summary>
public class MapMain {
    /// <summary>
    /// Every occupancy check and log call reaches its mbvCore component through this object.
    /// </summary>
    public GameObject goCore;
    
    /// <summary>
    /// Stack of cells from the source toward the target during pass 1. Dead ends are popped, so on
    /// success it holds the path from the source at index 0 up to, but not including, the target.
    /// Pass 2 reuses each entry's isCheck as a visited flag.
    /// </summary>
    private ArrayList arrSp1;
    /// <summary>
    /// Pass 2 output ordered from target toward source; after smoothing and hit-range trimming it
    /// is replaced by the reduced list.
    /// </summary>
    private ArrayList arrSp2;
    /// <summary>
    /// Turning cells of the final path, in source-to-target order after reversal.
    /// </summary>
    private ArrayList arrSp3_Corners;
    /// <summary>
    /// Scratch list of eight neighbors, overwritten by each neighbor query.
    /// </summary>
    private ArrayList arrEnvire8;
    
    /// <summary>
    /// Half-width of the map: a cell is inside only when |x| and |z| are both at most 200.
    /// </summary>
    public int ccvMapCellWidth      = 200;
    /// <summary>
    /// Half-width of the square search box around the cell being approached; candidates more than
    /// 150 away on either axis are skipped.
    /// </summary>
    public int ccvSpCalcWidth       = 150;
    
    /// <summary>
    /// Reusable pool of pass-1 visited marks. Entries are switched off rather than removed, so the
    /// list grows only to the largest number of marks needed at once.
    /// </summary>
    private ArrayList arrCellCheckeds = new ArrayList();


    
    public MapMain(GameObject _goCore){
        goCore = _goCore;
    }
    
    



    
    /**     Shortest Pah
    /* ************************************** */
    public bool map_ShortestPath_1_FillFullPath (int ppSourceX, int ppSourceZ, int ppTargetX, int ppTargetZ, int ppHitRange){
        // Returns true only when the walk reaches the target, which may have been moved; pass 2
        // and pass 3 then fill arrSp2 and arrSp3_Corners.
        bool lrVal = false;
        
        bool lrNearLoop         = true;
        
        // An occupied target is shifted to its free in-map neighbor nearest the source. The loop
        // stops once the target is free or no neighbor qualifies. Example: source (0,0), occupied
        // target (5,0): neighbors (4,1), (4,0) and (4,-1) score 4123, 4000 and 4123, so (4,0) is
        // chosen when free.
        while (!map_IsCellEmpty_ForSoldier (map_getCellStatus(ppTargetX,ppTargetZ) ) && lrNearLoop){
            int lngitemDir = map_get8_NearEmptyIndex (ppSourceX,ppSourceZ,ppTargetX,ppTargetZ);
            if (lngitemDir ==-1){
                lrNearLoop = false;
            }else{
                CellNode itemCellNode = map_get8_Cell_ByDirIndex (lngitemDir,ppTargetX,ppTargetZ);
                ppTargetX = itemCellNode.x;
                ppTargetZ = itemCellNode.z;    
            }
                
        }

        // When the target is still occupied nothing is searched and false is returned.
        if (map_IsCellEmpty_ForSoldier( map_getCellStatus(ppTargetX,ppTargetZ) )){

            arrSp1          = new ArrayList ();
            int itemDirIndex= -1;
            CellNode itemNode;
            
              
            int lngSourceX  = ppSourceX;
            int lngSourceZ  = ppSourceZ;
            
            // Clears the visited marks left by the previous query.
            cellCheckeds_DisableAll ();
            
            int     lngidxLoop  = 0;
            bool    lrSp1Loop   = true;
            // Greedy walk: each step moves to the free, unvisited neighbor nearest the target and
            // marks it visited, so no cell is entered twice in one query.
            while( (lngSourceX != ppTargetX || lngSourceZ != ppTargetZ ) && lrSp1Loop ){
                // Hard cap: after 2000 step attempts the walk stops and, not having reached the
                // target, reports failure.
                if (lngidxLoop == 2000){
                    lrSp1Loop = false;    
                }
            
                if (lrSp1Loop){
                    itemDirIndex = -1;
                    // With no usable neighbor the current cell is a dead end, so the previous
                    // trail cell is popped and tried again. When the trail is empty the current
                    // cell is the source itself and the search fails.
                    while (itemDirIndex == -1){
                        // The target comes first here: the border test and the distance are
                        // measured from the target, while neighbors are taken around the current
                        // cell.
                        itemDirIndex    = map_get8_NearIndex (ppTargetX,ppTargetZ,lngSourceX,lngSourceZ);
                        
                        if (itemDirIndex == -1){
                            if (arrSp1.Count == 0){
                                lrSp1Loop   = false;
                                lrVal       = false;
                                break;
                            }else{
                                CellChecked itemCheckedNode = arrSp1 [arrSp1.Count - 1] as CellChecked;
                                lngSourceX      = itemCheckedNode.cellX;
                                lngSourceZ      = itemCheckedNode.cellZ;
                                arrSp1.RemoveAt (arrSp1.Count - 1);
                            }
                        }
                    }
                    
                    if (lrSp1Loop){
                        itemNode = map_get8_Cell_ByDirIndex (itemDirIndex,lngSourceX,lngSourceZ);
    
                        // The entered cell is marked, and the cell being left goes on the trail; a
                        // popped cell becomes current again without a new mark.
                        cellCheckeds_AddChecked (itemNode.x,itemNode.z);
                        CellChecked itemCheckedNode = new CellChecked (lngSourceX,lngSourceZ,false);
                        arrSp1.Add (itemCheckedNode );
                        
                        lngSourceX = itemNode.x;
                        lngSourceZ = itemNode.z;
                    }
                }

                lngidxLoop += 1;
            }
            
            // Reaching the target exactly is the only success; exits through the cap or a dead end
            // fail.
            if ( lngSourceX == ppTargetX && lngSourceZ == ppTargetZ  ){

                lrVal = true;               
            }else{
                lrVal = false;              
            }
            
            if (lrVal){
                map_ShortestPath_2_OptimizePath (ppSourceX,ppSourceZ,ppTargetX,ppTargetZ, ppHitRange);
            }
        }
        return lrVal;
    }
    
    /**     Shortest Pah
    /* ************************************** */
    private void map_ShortestPath_2_OptimizePath(int ppSourceX, int ppSourceZ, int ppTargetX, int ppTargetZ, int ppHitRange){
        // Rebuilt for each query, with the target as its first entry.
        arrSp2              = new ArrayList();
        
        int lngidxLoop      = 0;
        cellCheckeds_DisableAll ();
        
        int lngGridX        = ppTargetX;
        int lngGridZ        = ppTargetZ;
        
        int itemDirIndex    = -1;
        bool lrSp2Loop      = true;
        
        int lngIndexExistSp  = -1;
        
        CellChecked itemNodeFirstAdd = new CellChecked (lngGridX,lngGridZ,false);
        arrSp2.Add (itemNodeFirstAdd);
        
        // Walks back from the target to the source over trail cells only, choosing at each step
        // the unvisited trail neighbor nearest the source. Trail cells that touch are stepped
        // between directly, which cuts out detours the greedy walk made.
        while( (lngGridX != ppSourceX || lngGridZ != ppSourceZ) && lrSp2Loop ) {
            itemDirIndex = -1;
            bool itemIsTargetBacked = false;
            while (itemDirIndex == -1){
                
                //Get NearTarget Index
                itemDirIndex = map_get8_NearIndexForSp1 (lngGridX,lngGridZ, ppSourceX,ppSourceZ);

                // Dead end on the backward walk: drop the last recorded cell, resume from the one
                // before it, and mark that cell visited on arrSp1 so it is not offered again.
                if (itemDirIndex == -1){
                    arrSp2.RemoveAt (arrSp2.Count - 1);
                    
                    CellChecked itemCheckedNode = arrSp2 [arrSp2.Count - 1] as CellChecked;
                    lngGridX            = itemCheckedNode.cellX;
                    lngGridZ            = itemCheckedNode.cellZ;
                    itemIsTargetBacked  = true;
                    
                    lngIndexExistSp     = map_ExistOnSp1 (lngGridX,lngGridZ);
                    if (lngIndexExistSp > -1){
                        (arrSp1 [lngIndexExistSp] as CellChecked).isCheck = true ;
                    }
                }
            }
            //Get NearTarget Position
            CellNode itemNode   = map_get8_Cell_ByDirIndex (itemDirIndex,lngGridX,lngGridZ);
            
            // The cell being left is marked visited and joins arrSp2, unless it was reached by
            // stepping back and is already the last entry. The target is not on arrSp1, so only
            // the first Add records it.
            lngIndexExistSp     = map_ExistOnSp1 (lngGridX,lngGridZ);
            if (lngIndexExistSp > -1){
                CellChecked itemCheckedNode = arrSp1 [lngIndexExistSp] as CellChecked;
                itemCheckedNode.isCheck = true;
                if (!itemIsTargetBacked){
                    CellChecked itemNodeToAdd   = new CellChecked (lngGridX,lngGridZ,false);
                    arrSp2.Add (itemNodeToAdd);
                }
            }
           
            lngGridX = itemNode.x;
            lngGridZ = itemNode.z;
            
            // Same 2000-step cap as pass 1.
            if(lngidxLoop == 2000){
                lrSp2Loop = false;
            }
            lngidxLoop += 1;
        }
        // Smoothing keeps the target, then for each cell looks ahead for a later adjacent cell
        // that is cheaper to reach directly than along the list, and jumps to the last one found.
        // With unscaled floored distances a direct neighbor step is 1 and a path of two or more
        // steps sums to at least 2, so any adjacent cell two or more entries ahead qualifies.
        ArrayList itemArray = new ArrayList();
        itemArray.Add (arrSp2[0]);
        int itemIndex       = 0;
        int itemDirectDist  = 0;
        int itemPathDist    = 0;
        
        int itemFarestIndex = -1;
        
        while (itemIndex < arrSp2.Count - 1){
            itemIndex         ++;
            CellChecked itemNode1  = arrSp2 [itemIndex] as CellChecked;
            
            itemFarestIndex = -1;

            for (int i = itemIndex + 1 ; i < arrSp2.Count; i++){
                CellChecked itemNode2 = arrSp2 [i] as CellChecked;
                // Shortcuts start only from a cell that touches more than two recorded cells.
                if (map_get8_IsAdjacent (itemNode1.cellX,itemNode1.cellZ,itemNode2.cellX,itemNode2.cellZ) && 
                    map_get8_NearCountForSp2 (itemNode1.cellX,itemNode1.cellZ,itemNode2.cellX,itemNode2.cellZ) > 2  ){                      
                    // 1st distance
                    itemDirectDist = calcDistance (itemNode1.cellX,itemNode1.cellZ,itemNode2.cellX,itemNode2.cellZ);
                    itemPathDist   = 0;
                    for (int j = itemIndex; j < i; j ++){
                        CellChecked itemNodeFirst   = arrSp2[j] as CellChecked;
                        CellChecked itemNodeSecond  = arrSp2[j+1] as CellChecked;
                        itemPathDist += calcDistance (itemNodeFirst.cellX,itemNodeFirst.cellZ, itemNodeSecond.cellX,itemNodeSecond.cellZ);
                    }
                        
                    // Strict less-than: the very next entry (path 1, direct 1) never qualifies,
                    // and the last qualifying i wins.
                    if (itemDirectDist < itemPathDist){
                        itemFarestIndex = i;
                    }
                }
            }
            
            // On a jump both the cell jumped from and the cell landed on are kept; otherwise the
            // current cell is kept.
            if (itemFarestIndex > -1){
                itemArray.Add (arrSp2[itemIndex]);
                itemIndex = itemFarestIndex;
            }
            itemArray.Add (arrSp2[itemIndex]);
        }
        
        
        // The backward walk never records the source, so it is appended here; the list now runs
        // from target to source.
        CellChecked itemNodeLast = new CellChecked(ppSourceX, ppSourceZ, false);
        itemArray.Add (itemNodeLast);
        
        //add all cell that their distance are bigger than hit range
        if (ppHitRange > 1){
            CellChecked itemNode;
            ArrayList itemArr = new ArrayList () ;
            for (int a = 0; a < itemArray.Count; a++){
                itemNode = itemArray[a] as CellChecked;
                int itemDist    = calcDistance (ppTargetX,ppTargetZ,itemNode.cellX,itemNode.cellZ);
                if (itemDist > ppHitRange){
                    itemArr.Add (itemNode);    
                }
            }
            
            itemArray = itemArr;
        }

        arrSp2 = itemArray;
        
        // Corner extraction runs on the trimmed list.
        map_ShortestPath_3_FillCorners ();
    }
    
    /**     Shortest Pah
    /* ************************************** */
    private void map_ShortestPath_3_FillCorners(){
        // Keeps the first cell of each consecutive pair whose step direction differs from the
        // previous pair's, so a straight run collapses to its starting cell. The final cell of
        // arrSp2 is never added.
        arrSp3_Corners              = new ArrayList();
        int itemLastDirIndex        = -1;
        for (int i = 0; i < arrSp2.Count - 1; i++){
            
            CellChecked itemNode1   = arrSp2[i] as CellChecked;
            CellChecked itemNode2   = arrSp2[i+1] as CellChecked;


            
            

            // Pairs that smoothing or trimming left non-adjacent get -1, which is compared like
            // any other direction.
            int itemCurDirIndex = map_get8_DirIndex_ByCells (itemNode1.cellX,itemNode1.cellZ, itemNode2.cellX, itemNode2.cellZ);
            
            if (itemCurDirIndex != itemLastDirIndex){
                arrSp3_Corners.Add (itemNode1);
            }
            itemLastDirIndex = itemCurDirIndex;
        }
        // arrSp2 runs from target to source, so reversing puts the corners in source-to-target
        // order.
        arrSp3_Corners  = map_ReverseArray(arrSp3_Corners);
        genList (arrSp3_Corners);
    }
    
    
    
    
    /**     FILL
    /* ************************************** */
    private void genList(ArrayList ppArray){
        // Only logs a blank line and the corner count.
        addLog (string.Empty);
        addLog ("genArray " + ppArray.Count);
    }
    
    /**     PATHING PROCESS CELL CHECK
    /* ************************************** */
    
    private void cellCheckeds_DisableAll(){
        // Switches every mark off without shrinking the list, so AddChecked can reuse the entries.
        if (arrCellCheckeds != null){
            for (int idx = 0 ; idx < arrCellCheckeds.Count; idx ++){
                CellChecked itemCheck   = arrCellCheckeds [idx] as CellChecked;
                itemCheck.isCheck       = false;
            }
        }
    }
    
    /// <summary>
    /// Reuses the first switched-off entry and appends a new one only when all are in use; a cell
    /// marked twice gets two entries.
    /// </summary>
    private void cellCheckeds_AddChecked(int ppCellX, int ppCellZ){
        if (arrCellCheckeds != null){
            CellChecked itemCheck;
            bool itemAdded = false;
            for (int idx = 0 ; idx < arrCellCheckeds.Count; idx ++){
                itemCheck = arrCellCheckeds [idx] as CellChecked;
                if (itemCheck.isCheck == false){
                    itemCheck.isCheck   = true;
                    itemCheck.cellX     = ppCellX;
                    itemCheck.cellZ     = ppCellZ;
                    itemAdded           = true;
                    break;
                }
            }
            
            if (itemAdded==false){
                arrCellCheckeds.Add (  new CellChecked(ppCellX,ppCellZ, true) );   
            }
        }
    }
    
    /// <summary>
    /// True when any active entry holds the cell; always scans the whole list.
    /// </summary>
    private bool cellCheckeds_IsChecked(int ppCellX, int ppCellZ){
        bool isChecked  = false;
        if (arrCellCheckeds !=null){
            CellChecked itemCheck;
            for (int idx = 0 ; idx < arrCellCheckeds.Count; idx ++){
                itemCheck = arrCellCheckeds [idx] as CellChecked;
                if ( itemCheck.cellX == ppCellX && itemCheck.cellZ == ppCellZ && itemCheck.isCheck){
                    isChecked   = true;
                }
            }
        }
        return isChecked;
    }
    
    
    /**     CELL LOGIC CALCULATION
    /* ****************************************************** /*/   
    
    public void updateCellPos(GameObject goItem){
        mbvCore itemCore = goCore.GetComponent< mbvCore>();
        
        if (  itemCore.isUnit (goItem)){
                 
            // Truncates toward zero: x = -2.7 gives floor(2.7) times -1 = -2, and x = 2.7 gives 2.
            // Cell 0 therefore spans from -1 to 1, exclusive, twice the width of the other cells.
            // Only objects mbvCore reports as units are updated.
            int itemSignX  = 1;
            int itemSignZ  = 1;
            if (goItem.transform.position.x < 0){itemSignX = -1;}
            if (goItem.transform.position.z < 0){itemSignZ = -1;}
            
            goItem.GetComponent <mbvStUnit> ().ccvCellX = (int) Mathf.Floor (Mathf.Abs (goItem.transform.position.x)) * itemSignX;
            goItem.GetComponent <mbvStUnit> ().ccvCellZ= (int) Mathf.Floor (Mathf.Abs (goItem.transform.position.z)) * itemSignZ ;
        }
    }
    
    //return 1 = PLAYER OR ENEMY
    
    public int map_getCellStatus(int ppCellX, int ppCellZ){
        // Returns 1 when any unit's stored cell matches, else 0. It reads the cells last written
        // by updateCellPos, not live positions, and each call scans every GameObject in the scene,
        // so every neighbor test in the search costs a full scene scan.
        mbvCore itemCore = goCore.GetComponent< mbvCore>();
        
        GameObject[] itemAry    = GameObject.FindObjectsOfType (typeof (GameObject)) as GameObject[];
        foreach(GameObject item in itemAry){
            
            if ( itemCore.isUnit (item)){
                if (item.GetComponent <mbvStUnit> ().ccvCellX == ppCellX && item.GetComponent <mbvStUnit> ().ccvCellZ == ppCellZ ){
                    return 1;
                }   
            }
            
        }
        return 0;
    }
    

    /// <summary>
    /// True when the target cell lies inside the map and within a square of ccvSpCalcWidth around
    /// the source on both axes. The box is square, so an offset of (150,150) still passes.
    /// </summary>
    public bool map_isCellInSpBorder(int ppSouX,int ppSouZ , int ppTarX,int ppTarZ ){
        bool itemIsInborder = false;
        
        if  (Mathf.Abs (ppTarX) <= ccvMapCellWidth && Mathf.Abs (ppTarZ) <= ccvMapCellWidth &&
             Mathf.Abs (ppTarX - ppSouX) <= ccvSpCalcWidth && Mathf.Abs (ppTarZ - ppSouZ) <= ccvSpCalcWidth){
            itemIsInborder  = true;
        }
        
        
        return  itemIsInborder;
    }
    
    /// <summary>
    /// Status 0 means free; any other value counts as blocked.
    /// </summary>
    private bool map_IsCellEmpty_ForSoldier(int ppCellStatus){
        bool lrRet = false;
        
        if (ppCellStatus == 0){
            lrRet = true;
        }
        
        return lrRet;
        
    }
    
    /// <summary>
    /// Builds a new list in reverse order; the elements are shared with the input list.
    /// </summary>
    public ArrayList map_ReverseArray(ArrayList ppArray){
        ArrayList output = new ArrayList();
        
        for (int i = ppArray.Count - 1 ; i >= 0; i -- ){
            output.Add (  ppArray[i] );
        }
        
        return output;
    }
    
    /// <summary>
    /// Returns the index of the last matching entry, or -1. It needs arrSp1, so it runs only after
    /// pass 1 has built it.
    /// </summary>
    private int map_ExistOnSp1(int ppGridX, int ppGridZ){
        int itemIndex       = -1;
        CellChecked itemNode;
        for (int i = 0; i < arrSp1.Count; i++){
            itemNode = arrSp1[i] as CellChecked;
            if (itemNode.cellX == ppGridX && itemNode.cellZ == ppGridZ){
                itemIndex = i;
            }
        }
        return itemIndex;
    }

    /// <summary>
    /// Same lookup over arrSp2, returning the last match or -1.
    /// </summary>
    private int map_ExistOnSp2(int ppGridX, int ppGridZ){
        int itemIndex       = -1;
        CellChecked itemNode;
        for (int i = 0; i < arrSp2.Count; i++){
            itemNode = arrSp2[i] as CellChecked;
            if (itemNode.cellX == ppGridX && itemNode.cellZ == ppGridZ){
                itemIndex = i;
            }
        }
        return itemIndex;        
    }


    
    /**     GET 8 DIRECTIONS NODE ARRAY
     /* ********************************************* */
     
    private CellNode            map_get8_Cell_ByDirIndex (int ppDirIndex, int ppCellX, int ppCellZ){
        // Direction indices run clockwise from top-left: 0 (-1,+1), 1 (0,+1), 2 (+1,+1), 3 (+1,0),
        // 4 (+1,-1), 5 (0,-1), 6 (-1,-1), 7 (-1,0). An index outside 0..7 matches no case, and the
        // node is returned as its constructor left it.
        CellNode itemNode           = new CellNode();
          
        switch (ppDirIndex){
            case    0:
                itemNode.x      = ppCellX - 1  ;        itemNode.z      = ppCellZ + 1  ;
                break;
            case    1:
                itemNode.x      = ppCellX;              itemNode.z      = ppCellZ + 1  ;
                break;
            case    2:
                itemNode.x      = ppCellX + 1;          itemNode.z      = ppCellZ + 1  ;
                break;
            case    3:
                itemNode.x      = ppCellX + 1  ;        itemNode.z      = ppCellZ      ;
                break;
            
            case    4:
                itemNode.x      = ppCellX + 1  ;        itemNode.z      = ppCellZ - 1  ;
                break;
            case    5:
                itemNode.x      = ppCellX;              itemNode.z      = ppCellZ - 1  ;
                break;
            case    6:
                itemNode.x      = ppCellX - 1  ;        itemNode.z      = ppCellZ - 1  ;
                break;
            case    7:
                itemNode.x      = ppCellX - 1  ;        itemNode.z      = ppCellZ      ;
                break;
        
        }

        return itemNode;
    }
    /// <summary>
    /// Builds the eight neighbors in direction-index order, so a position in this list can be
    /// passed straight to map_get8_Cell_ByDirIndex. Every neighbor is added, and those outside the
    /// map carry enable false.
    /// </summary>
    private ArrayList           map_get8_Array(int ppGridX, int ppGridZ){
        ArrayList itemArray   = new ArrayList();
        
        //top left
        map_get8_AddNodeToArray(  itemArray,ppGridX - 1 , ppGridZ + 1 );
        //top center
        map_get8_AddNodeToArray(  itemArray,ppGridX , ppGridZ + 1 );
        //top right
        map_get8_AddNodeToArray(  itemArray,ppGridX + 1, ppGridZ + 1 );
        
        //mid right
        map_get8_AddNodeToArray(  itemArray,ppGridX + 1 , ppGridZ );
        
        //bot right
        map_get8_AddNodeToArray(  itemArray,ppGridX + 1 , ppGridZ - 1 );
        //bot center
        map_get8_AddNodeToArray(  itemArray,ppGridX, ppGridZ - 1 );
        //bot left
        map_get8_AddNodeToArray(  itemArray,ppGridX - 1 , ppGridZ - 1 );
        
        //mid left
        map_get8_AddNodeToArray(  itemArray,ppGridX - 1 , ppGridZ );
        
        return itemArray;
    }
    /// <summary>
    /// Always appends the node; the return value repeats its enable flag.
    /// </summary>
    private bool                map_get8_AddNodeToArray( ArrayList ppArr, int ppCellX , int ppCellZ ){
        SpNode itemEnvire   = new SpNode();
        
        bool lrEnable       = false;
        itemEnvire.x        = ppCellX ;
        itemEnvire.z        = ppCellZ ;
        
        // Same inside-map test as the first half of map_isCellInSpBorder.
        if (Mathf.Abs (ppCellX) <= ccvMapCellWidth && Mathf.Abs (ppCellZ) <= ccvMapCellWidth){
            lrEnable        = true;
        }
        
        itemEnvire.enable   = lrEnable;
        ppArr.Add (itemEnvire);
        
        return lrEnable;
    }
    
    /**     GET 8 DIRECTIONS CELL
     /* ********************************************* */
    private int map_get8_NearEmptyIndex(int ppSourceX, int ppSourceZ, int ppTargetX, int ppTargetZ){
        // Picks the neighbor of the target nearest the source that is inside the map, inside the
        // search box around the source, and free. It returns that neighbor's direction index, or
        // -1.
        int lngRetVal           = -1;
        
        // Starting value larger than any scaled distance inside the map.
        int itemHitDistance     = 1000000000;

        arrEnvire8              = map_get8_Array(ppTargetX,ppTargetZ);
        
        for (int a = 0; a < arrEnvire8.Count; a ++){
            SpNode itemEnvire       = arrEnvire8 [a] as  SpNode;
           
            if ( map_isCellInSpBorder (ppSourceX,ppSourceZ,itemEnvire.x,itemEnvire.z) ){
                // Coordinates are scaled by 1000 before calcDistance floors the result, keeping
                // three decimals. A straight step scores 1000 and a diagonal 1414, whereas
                // unscaled both would floor to 1.
                int itemDistance    = calcDistance (ppSourceX * 1000, ppSourceZ * 1000, itemEnvire.x * 1000,itemEnvire.z* 1000) ;
                    // With <=, a later neighbor at equal distance replaces an earlier one.
                    // Distance is checked before occupancy, so a closer blocked cell does not hide
                    // a farther free one.
                    if (itemDistance <= itemHitDistance){
                       if (itemEnvire.enable && map_IsCellEmpty_ForSoldier (map_getCellStatus(itemEnvire.x,itemEnvire.z)) ){
                            itemHitDistance = itemDistance;
                            lngRetVal       = a;
                       }
                    }
            }
            
        }
        return lngRetVal;
    }
    
    /// <summary>
    /// Around (X2,Z2), returns the direction index of the free, unvisited in-map neighbor nearest
    /// (X1,Z1) and inside its search box, or -1.
    /// </summary>
    private int map_get8_NearIndex (int ppGridX1, int ppGridZ1, int ppGridX2, int ppGridZ2){
        int lngRetVal           = -1;

        
        int itemHitDistance     = 1000000000;

        arrEnvire8              = map_get8_Array(ppGridX2,ppGridZ2);
        
        for (int a = 0; a < arrEnvire8.Count; a ++){
            SpNode itemEnvire   = arrEnvire8 [a] as SpNode;
           
            if ( map_isCellInSpBorder (ppGridX1,ppGridZ1,itemEnvire.x,itemEnvire.z) ){
                int itemDistance    = calcDistance (ppGridX1 * 1000, ppGridZ1 * 1000, itemEnvire.x * 1000,itemEnvire.z* 1000) ;
                if (itemDistance <= itemHitDistance){
                    // Visited state comes from the pass-1 mark pool.
                    if (itemEnvire.enable && map_IsCellEmpty_ForSoldier (map_getCellStatus(itemEnvire.x,itemEnvire.z)) && 
                        !cellCheckeds_IsChecked (itemEnvire.x,itemEnvire.z)    ){
                        itemHitDistance = itemDistance;
                        lngRetVal       = a;
                    }
                }
            }
            
        }
        return lngRetVal;
    }

    /// <summary>
    /// Around (ppSourceX,ppSourceZ), picks the neighbor that is on arrSp1 and not yet visited
    /// there, nearest (ppTargetX,ppTargetZ), or returns -1. Pass 2 passes its current cell and the
    /// path's source, so the walk steers toward the start.
    /// </summary>
    private int map_get8_NearIndexForSp1 (int ppSourceX, int ppSourceZ, int ppTargetX, int ppTargetZ){
        int lngRetVal = -1;
        int itemHitDistance     = 1000000000;
        arrEnvire8 = map_get8_Array (ppSourceX,ppSourceZ);
        for (int a = 0; a < arrEnvire8.Count; a ++){
            SpNode itemEnvire   = arrEnvire8 [a] as SpNode;
            // Visited state is read from the last arrSp1 entry for that cell.
            int itemExist       = map_ExistOnSp1 (itemEnvire.x,itemEnvire.z);
            
            if ( itemExist > -1                                                                 && 
                itemEnvire.enable         
                && map_isCellInSpBorder (ppSourceX,ppSourceZ,itemEnvire.x,itemEnvire.z)         ){
                int itemDistance    = calcDistance (ppTargetX * 1000, ppTargetZ * 1000, itemEnvire.x * 1000,itemEnvire.z* 1000) ;
                CellChecked itemChk = arrSp1 [itemExist] as CellChecked;
                if (itemDistance <= itemHitDistance && itemChk.isCheck == false){
                    itemHitDistance = itemDistance;
                    lngRetVal       = a;
                }
            }
            
        }
        return lngRetVal;
    }
    
    /// <summary>
    /// True when the second cell is one of the first cell's eight neighbors; a cell is not adjacent
    /// to itself.
    /// </summary>
    private bool        map_get8_IsAdjacent (int ppGridX1, int ppGridZ1, int ppGridX2, int ppGridZ2){
        bool lrRetVal               = false;
        ArrayList itemEnvironment   = map_get8_Array (ppGridX1, ppGridZ1);
        
        for (int i = 0; i < itemEnvironment.Count; i ++){
            SpNode itemEnvire   = itemEnvironment [i] as SpNode;
            if (itemEnvire.x == ppGridX2 && itemEnvire.z == ppGridZ2){
                lrRetVal = true;
            }
        }
        return lrRetVal;
    }
    
    /// <summary>
    /// Counts how many of the first cell's eight neighbors appear in arrSp2; the second pair of
    /// arguments does not change the count.
    /// </summary>
    private int         map_get8_NearCountForSp2 (int ppSourceX, int ppSourceZ, int ppTargetX, int ppTargetZ){
        int lngRetVal = 0;
        arrEnvire8 = map_get8_Array (ppSourceX,ppSourceZ);
        for (int a = 0; a < arrEnvire8.Count; a ++){
            SpNode itemEnvire   = arrEnvire8 [a] as SpNode;
            int itemExist       = map_ExistOnSp2 (itemEnvire.x,itemEnvire.z);
            
            if ( itemExist > -1  ){
                lngRetVal += 1;
            }
            
        }
        return lngRetVal;
    }
    
    /// <summary>
    /// Inverse of map_get8_Cell_ByDirIndex: returns the index of the step from source to target, or
    /// -1 when they are the same cell or not neighbors.
    /// </summary>
    private int         map_get8_DirIndex_ByCells (int ppSourceX, int ppSourceZ, int ppTargetX, int ppTargetZ){
        int retVal = -1;
        if (     ppSourceX - 1   == ppTargetX   && ppSourceZ + 1 == ppTargetZ)          { retVal = 0; }
        else if (ppSourceX       == ppTargetX   && ppSourceZ + 1 == ppTargetZ)          { retVal = 1; }
        else if (ppSourceX + 1   == ppTargetX   && ppSourceZ + 1 == ppTargetZ)          { retVal = 2; }
        
        else if (ppSourceX + 1   == ppTargetX   && ppSourceZ     == ppTargetZ)          { retVal = 3; }
        
        else if (ppSourceX + 1   == ppTargetX   && ppSourceZ - 1 == ppTargetZ)          { retVal = 4; }
        else if (ppSourceX       == ppTargetX   && ppSourceZ - 1 == ppTargetZ)          { retVal = 5; }
        else if (ppSourceX - 1   == ppTargetX   && ppSourceZ - 1 == ppTargetZ)          { retVal = 6; }
        
        else if (ppSourceX - 1   == ppTargetX   && ppSourceZ     == ppTargetZ)          { retVal = 7; }
        
        return retVal;
    }
    
    
    
    
    
    
    /**     ** 
    /*      DISTANCE
    /* ************************************** */ 
    
    public int calcDistance(int x1, int y1, int x2, int y2){
        //Pythagorean theorem based method to calculate the distance between x1, y1 and x2, y2
        return Mathf.FloorToInt( Mathf.Sqrt(Mathf.Pow(x1 - x2, 2) + Mathf.Pow(y1 - y2, 2)) ); 
    }
    
    
    /**     ** 
    /*      LOG
    /* ************************************** */ 
    
    
    
    protected void addLog(string _Log){
        // Unity's object truth test means a missing or destroyed core skips the log silently.
        if (goCore){
            goCore.GetComponent<mbvCore>().addLog(_Log);
        }
    }
    protected void setText1(string _Text){
        // Same guard before sending text to the core.
        if (goCore){
            goCore.GetComponent<mbvCore>().setText1(_Text);
        }
    }
    
}
/// <summary>
/// One neighbor candidate: its cell coordinates and whether it lies inside the map.
/// </summary>
public class SpNode{
    public int x;
    public int z;
    public bool enable;
    public SpNode(){}
}
