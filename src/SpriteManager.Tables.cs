/*
 * Builds the restaurant's tables and runs the serving and seat-effect logic for SpriteManager.
 * MakeTable creates table, chair and check-mark objects from stageData. TouchTable and TouchObject
 * turn a touch into a target in the moveBuffer ring, written at startMoveIndex.
 * GetServePositionToMove reads the target at endMoveIndex and splits the trip into horizontal and
 * vertical steps in detailMoveBuffer. Other helpers let noisy or wave-making guests drain their
 * neighbours' health, restore table looks away from smelly guests, pick substitute foods, apply
 * magic sauce to carried dishes and raise guest health. MakeTable must run before TouchTable,
 * because TouchTable reads the hit boxes and check objects that MakeTable builds.
 */
using UnityEngine;
using System;
using CookingTaskForce;

public partial class SpriteManager : MonoBehaviour {
  /* === Make Table Position according to Stage === */
  private void SetTableColor(int index, CookingTaskForce.ColorType color) {
    // Only SMELL gets the dirty look. Any other colour value, including the B that
    // makeCleanTableProcess passes, shows the plain chair and desk clips. Both branches need a
    // child named "dirty" under the chair.
    if (color == CookingTaskForce.ColorType.SMELL){
      Table[index].chair.GetComponent<Anim_Item>().SetClip("chair_smell");
      Table[index].tableColor.GetComponent<Anim_Item>().SetClip("desk_smell");
      // This overlay is switched on here and switched off in the else branch, so it always matches
      // the clip just set.
      Table[index].chair.transform.FindChild("dirty").gameObject.SetActive(true);
    } else {
      Table[index].chair.GetComponent<Anim_Item>().SetClip("chair");
      Table[index].tableColor.GetComponent<Anim_Item>().SetClip("desk");
      Table[index].chair.transform.FindChild("dirty").gameObject.SetActive(false);
    }
  }

  private void makeEmoticon(int tableNum, _Emoti_Type emoti) {
    // The bubble is placed up and to the left of the chair. For example, a chair at (20, 10) puts
    // the bubble at (16, 15, -1), in front of the field sprites.
    Vector3 Emoti_Pos = Table[tableNum].chair.transform.position;
    Emoti_Pos.x -= 4.0f;
    Emoti_Pos.y += 5.0f;
    Emoti_Pos.z = -1.0f;

    GameObject clone = Instantiate(food_effect, Emoti_Pos, Quaternion.identity) as GameObject;
    switch (emoti){
      case _Emoti_Type.SMELL:
        // SetClipOnceAndDestroy plays the clip once and then removes the clone, so this method
        // keeps no reference to it.
        clone.GetComponent<Anim_Item>().SetClipOnceAndDestroy("emoti_dirty");
        break;
      case _Emoti_Type.POLICE:
        clone.GetComponent<Anim_Item>().SetClipOnceAndDestroy("emoti_police");
        break;
      case _Emoti_Type.ANGRY:
        clone.GetComponent<Anim_Item>().SetClipOnceAndDestroy("emoti_angry");
        break;
      default: // etc
        // Every type except SMELL, POLICE and ANGRY falls back to the fear bubble.
        clone.GetComponent<Anim_Item>().SetClipOnceAndDestroy("emoti_fear");
        break;
    }
  }

  private void MakeTable() {
    // Table
    for( int i=0 ; i<stageData.chairs.Count ; i++ ) {
      // Only indices below stageData.chairs.Count are set up. Table entries past that count keep
      // whatever values they already had.
      Table[i].exist = true;
      Table[i].empty = true;
      // The stage's colour string becomes the ColorType that SetTableColor uses at the end of this
      // loop.
      Table[i].color = CTFStage.ParseColorType( stageData.chairs[i] );

      Table[i].sameColorTimes = 1;

      Table[i].trashEmpty = true;

      // The table cells begin at TABLE_1 and the chairs at SEAT_1. The tap box is wider
      // than the cell (5 units to the left, 8 units wider in total) so near-misses still count.
      Table[i].sx = Cell_Pos[(int)_Cell_Type.TABLE_1+ i].sx-5;
      // The box also starts one unit lower and is two units taller, so it reaches one unit past
      // the cell at the top and at the bottom.
      Table[i].sy = Cell_Pos[(int)_Cell_Type.TABLE_1+ i].sy-1;
      Table[i].width = Cell_Pos[(int)_Cell_Type.TABLE_1+ i].width+8;
      Table[i].height = Cell_Pos[(int)_Cell_Type.TABLE_1+ i].height+2;

      Table[i].center_x = Cell_Pos[(int)_Cell_Type.TABLE_1+ i].center_x;
      Table[i].center_y = Cell_Pos[(int)_Cell_Type.TABLE_1+ i].center_y;

      // The server stands 5 units right of and 3 units below the table centre. A centre of (40,
      // 20) gives (45, 17) before the LOW_SERVE_Y floor below is applied.
      Table[i].serve_x = Cell_Pos[(int)_Cell_Type.TABLE_1+ i].center_x+5;
      Table[i].serve_y = Cell_Pos[(int)_Cell_Type.TABLE_1+ i].center_y-3;

      if( Table[i].serve_y < LOW_SERVE_Y ) {
        Table[i].serve_y = LOW_SERVE_Y;
      }

      Vector3 table_pos = new Vector3( Table[i].center_x, Table[i].center_y, 0f );
      // Depth rises with the y coordinate. A centre_y of 30 adds 0.3 on top of field_sprite_z +
      // 1.1, so tables placed lower on screen are drawn in front of higher ones.
      table_pos.z = Map_Info.field_sprite_z +1 + Table[i].center_y/100 +0.1f;

      // Each object is destroyed before it is created again, so calling MakeTable a second time
      // replaces the old objects instead of stacking new ones.
      if( Table[i].tableColor ) {
        // Erase Previous Data
        DestroyObject( Table[i].tableColor );
      }
      Table[i].tableColor = Instantiate(table_color, table_pos, Quaternion.identity) as GameObject;

      // Check Mark
      if( stageData.chairs.Count-1 == i ) {
        // The last table's check mark gets a fixed depth. The other check marks go just in front
        // of the field layer and sit below their tables in depth.
        table_pos.z = -1.3000001f; // BOTTOM Most.
      } else {
        table_pos.z = Map_Info.field_sprite_z +Table[i].center_y/100 -0.1f; // BOTTOM Most.
      }

      if( Table[i].check ) {
        // Erase Previous Data
        DestroyObject( Table[i].check );
      }
      Table[i].check = Instantiate(check_mark, table_pos, Quaternion.identity) as GameObject;
      // The check mark stays hidden until TouchTable shows it for this table.
      Table[i].check.SetActive(false);

      // Chair
      table_pos.x = Cell_Pos[(int)_Cell_Type.SEAT_1+ i].center_x;
      table_pos.y = Cell_Pos[(int)_Cell_Type.SEAT_1+ i].center_y;
      // Chairs use the same depth rule as tables, but based on the seat cell's y.
      table_pos.z = Map_Info.field_sprite_z +1 + Cell_Pos[(int)_Cell_Type.SEAT_1+ i].center_y/100 +  0.1f;

      if( Table[i].chair ) {
        // Erase Previous Data
        DestroyObject( Table[i].chair );
      }
      Table[i].chair = Instantiate(chair, table_pos, Quaternion.identity) as GameObject;

      // This must come after the chair is created, because SetTableColor changes both the chair
      // and the desk clips.
      SetTableColor(i, Table[i].color);
  
      //--- Set Trash Sprite
      if( Table[i].trashSprite ) {
        // Any trash sprite left from an earlier setup is removed. This method does not create a
        // new one.
        DestroyObject( Table[i].trashSprite );
      }
    }
  }
  
  /* === Serve Food === */
  
  // Touch Receive From TouchScreen
  private bool TouchTable(float sx, float sy) {
    for( int i=0 ; i<stageData.chairs.Count ; i++ ) {
      if( sx >= Table[i].sx && sx <= Table[i].sx + Table[i].width && sy >= Table[i].sy && sy <= Table[i].sy + Table[i].height ) {
        // && binds tighter than ||. A touch is accepted when the tutorial is waiting for exactly
        // this table, or when neither tutorialOn nor stageData.tutorial is set. Any other touch on
        // the box moves on to check the next table.
        if( tutorialOn && arrowSpriteShow && tutorialTouchBufferStatus[tutorialIndex] == _Tutor_Buffer_Status.NONE && tutorialTouchBuffer[tutorialIndex] == _Cell_Type.TABLE_1+ i || !tutorialOn && !stageData.tutorial ) {
          hideTutorialArrow();
        } else {
          continue;
        }
        // Table targets are stored as 1000 + index, so GetServePositionToMove can tell them apart
        // from Touch_Object indices. Table 2 is stored as 1002.
        moveBuffer[startMoveIndex] = 1000+ i;
        startMoveIndex++;

      	Table[i].check.SetActive(true);
      	Table[i].check.GetComponent<Anim_Item>().SetClip("check");
        
        // moveBuffer is a ring. The write index goes back to 0 once it reaches MAX_MOVE_BUFFER.
        if( startMoveIndex >= MAX_MOVE_BUFFER ) {
          startMoveIndex = 0;
        }

        Singleton<SoundManager>.Instance.Play(SoundId.TOUCH);
        // Only the first table whose box holds the point is queued. The caller gets true as soon
        // as one move is added.
        return true;	// Move
      }
    }
    return false;	// Don't Move
  }

  // Touch Receive From TouchScreen
  private bool TouchObject(float sx, float sy) {
    for( int i=0 ; i<MAX_TOUCH_OBJECT ; i++ ) {
      if( Touch_Object[i].exist && sx >= Touch_Object[i].sx && sx <= Touch_Object[i].sx + Touch_Object[i].width && sy >= Touch_Object[i].sy && sy <= Touch_Object[i].sy + Touch_Object[i].height ) {
        // This uses the same tutorial rule as TouchTable, with the object index cast to _Cell_Type
        // as the expected cell.
        if( tutorialOn && arrowSpriteShow && tutorialTouchBufferStatus[tutorialIndex] == _Tutor_Buffer_Status.NONE && tutorialTouchBuffer[tutorialIndex] == (_Cell_Type)(i) || !tutorialOn && !stageData.tutorial ) {
          hideTutorialArrow();
        } else {
          continue;
        }
          
        // Combine Food
        if( Touch_Object[i].makeFood == _Food_Type.POTBINGSU || Touch_Object[i].makeFood == _Food_Type.HOTDOG_COM || Touch_Object[i].makeFood == _Food_Type.SKEWER_COM ) {
          if( Serve_Sprite.food[FIRST_HAND] == _Food_Type.HOTDOG || Serve_Sprite.food[SECOND_HAND] == _Food_Type.HOTDOG ) {
            i = (int)_Cell_Type.RED_SAUCE;
          } else if( Serve_Sprite.food[FIRST_HAND] == _Food_Type.SKEWER || Serve_Sprite.food[SECOND_HAND] == _Food_Type.SKEWER ) {
            i = (int)_Cell_Type.BLUE_SAUCE;
          } else if( Serve_Sprite.food[FIRST_HAND] == _Food_Type.BINGSU || Serve_Sprite.food[SECOND_HAND] == _Food_Type.BINGSU ) {
            i = (int)_Cell_Type.RED_BEANS;
          }
        }

        // Object targets are stored as their plain index, which stays below the 1000 offset used
        // for tables.
        moveBuffer[startMoveIndex] = i;
        startMoveIndex++;

      	// The check mark and the scale effect belong to the object after redirection, so a sauce
      	// tap lights up the sauce cell.
      	Touch_Object[i].check.SetActive(true);
      	Touch_Object[i].check.GetComponent<Anim_Item>().SetClip("check");

        // Touch Object Effect
        if( Touch_Object[i].touchSprite) {
          // The scale is reset first so that a quick second tap starts the 1.2 pop from normal
          // size.
          Touch_Object[i].touchSprite.transform.localScale = new Vector3(1, 1, 1);
          iTween.ScaleFrom(Touch_Object[i].touchSprite, new Vector3(1.2f, 1.2f, 1), 0.5f);
        }
        
        if( startMoveIndex >= MAX_MOVE_BUFFER ) {
          startMoveIndex = 0;
        }

        Singleton<SoundManager>.Instance.Play(SoundId.TOUCH);
        return true;	// Move
      }
    }
    return false;	// Don't Move
  }

  // endMoveIndex is table number or object number. It's Goal!!
  private void GetServePositionToMove() {
    // This reads the oldest queued target. endMoveIndex is set by code outside this method.
    int moveTo = moveBuffer[endMoveIndex];
    if( moveTo >= 1000 ) {
      moveTo -= 1000;
      Serve_Sprite.newPos.x = Table[moveTo].serve_x;
      Serve_Sprite.newPos.y = Table[moveTo].serve_y;
      // The y coordinate is clamped at HIGHEST_SERVE_Y, but the depth below still uses the
      // unclamped serve_y.
      if( Serve_Sprite.newPos.y >= HIGHEST_SERVE_Y ) {
        Serve_Sprite.newPos.y = HIGHEST_SERVE_Y;
      }
      Serve_Sprite.newPos.z = Map_Info.field_sprite_z + Table[moveTo].serve_y/100;
    } else {
      Serve_Sprite.newPos.x = Touch_Object[moveTo].serve_x;
      Serve_Sprite.newPos.y = Touch_Object[moveTo].serve_y;
      if( Serve_Sprite.newPos.y >= HIGHEST_SERVE_Y ) {
        Serve_Sprite.newPos.y = HIGHEST_SERVE_Y;
      }
      Serve_Sprite.newPos.z = Map_Info.field_sprite_z + Touch_Object[moveTo].serve_y/100;
    }

    // detailMoveBuffer rows are steps: column 0 is the axis (0 for x, 1 for y) and column 1 is the
    // signed distance. When this method ends, detailMoveBufferIndex holds the number of steps. For
    // each axis, the steps add up to the full displacement from pos to newPos.
    detailMoveBufferIndex = 0;

    float sx = Serve_Sprite.pos.x;
    float sy = Serve_Sprite.pos.y;
    float tx = Serve_Sprite.newPos.x;
    float ty = Serve_Sprite.newPos.y;

    // On the same row, the server makes one horizontal step.
    if( sy == ty ) {
      detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
      detailMoveBuffer[detailMoveBufferIndex, 1] = tx-sx;
      detailMoveBufferIndex++;
    } else {
      // When the server stands at LOW_SERVE_X or HIGH_SERVE_X and the target is in the same
      // column, it makes one vertical step.
      if( sx == tx && (sx == LOW_SERVE_X || sx == HIGH_SERVE_X) ) {
        detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
        detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
        detailMoveBufferIndex++;
      } else if( sx <= LOW_SERVE_X && tx <= LOW_SERVE_X ) {
        if( sx > tx ) {
          detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
          detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
          detailMoveBufferIndex++;
          detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
          detailMoveBuffer[detailMoveBufferIndex, 1] = tx-sx;
          detailMoveBufferIndex++;
        } else {
          detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
          detailMoveBuffer[detailMoveBufferIndex, 1] = tx-sx;
          detailMoveBufferIndex++;
          detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
          detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
          detailMoveBufferIndex++;
        }
      } else {
        // A start left of LOW_SERVE_X is first moved right onto LOW_SERVE_X. sx is updated so the
        // branches below see the server in that column.
        if( sx < LOW_SERVE_X ) {
          detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
          detailMoveBuffer[detailMoveBufferIndex, 1] = LOW_SERVE_X-sx;
          detailMoveBufferIndex++;
          sx = LOW_SERVE_X;
        }

        if( sx == tx && (sx == LOW_SERVE_X || sx == HIGH_SERVE_X) ) {
          detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
          detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
          detailMoveBufferIndex++;
        } else if( sx == LOW_SERVE_X ) {
          // A target on one of the three serve rows is reached by moving vertically to that row in
          // the column, then horizontally along the row.
          if( ty == HIGH_SERVE_Y || ty == CENTER_SERVE_Y || ty == LOW_SERVE_Y ) {
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = tx-sx;
            detailMoveBufferIndex++;
          } else if( sy >= (HIGH_SERVE_Y+CENTER_SERVE_Y)/2 ) {
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = HIGH_SERVE_Y-sy;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = tx-sx;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = ty-HIGH_SERVE_Y;
            detailMoveBufferIndex++;
          } else {
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = CENTER_SERVE_Y-sy;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = tx-sx;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = ty-CENTER_SERVE_Y;
            detailMoveBufferIndex++;                    
          }
        } else if( sx == HIGH_SERVE_X ) {
          if( ty == HIGH_SERVE_Y || ty == CENTER_SERVE_Y || ty == LOW_SERVE_Y) {
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = tx-sx;
            detailMoveBufferIndex++;
          } else if( sy <= CENTER_SERVE_Y && ty <= CENTER_SERVE_Y ) {
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = tx-sx;
            detailMoveBufferIndex++;
          } else if( sy >= (HIGH_SERVE_Y+CENTER_SERVE_Y)/2 && ty >= (HIGH_SERVE_Y+CENTER_SERVE_Y)/2 ) {
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = HIGH_SERVE_Y-sy;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = LOW_SERVE_X-sx;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = ty-HIGH_SERVE_Y;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = tx-LOW_SERVE_X;
            detailMoveBufferIndex++;
          } else {
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = CENTER_SERVE_Y-sy;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = LOW_SERVE_X-sx;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = ty-CENTER_SERVE_Y;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = tx-LOW_SERVE_X;
            detailMoveBufferIndex++;
          }
        } else if( sy <= CENTER_SERVE_Y && ty <= CENTER_SERVE_Y ) {
          detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
          detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
          detailMoveBufferIndex++;
          detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
          detailMoveBuffer[detailMoveBufferIndex, 1] = tx-sx;
          detailMoveBufferIndex++;
        } else if( tx <= LOW_SERVE_X ) {
          detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
          detailMoveBuffer[detailMoveBufferIndex, 1] = LOW_SERVE_X-sx;
          detailMoveBufferIndex++;
          detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
          detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
          detailMoveBufferIndex++;
          detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
          detailMoveBuffer[detailMoveBufferIndex, 1] = tx-LOW_SERVE_X;
          detailMoveBufferIndex++;
        } else if( tx >= HIGH_SERVE_X ) {
          detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
          detailMoveBuffer[detailMoveBufferIndex, 1] = HIGH_SERVE_X-sx;
          detailMoveBufferIndex++;
          detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
          detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
          detailMoveBufferIndex++;
          detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
          detailMoveBuffer[detailMoveBufferIndex, 1] = tx-HIGH_SERVE_X;
          detailMoveBufferIndex++;
        } else {
          // Otherwise the server uses the column with less total horizontal travel. With LOW = 10,
          // HIGH = 50, sx = 20 and tx = 30, the costs are 10 + 20 = 30 against 30 + 20 = 50, so
          // LOW wins. A tie goes to HIGH.
          if( Mathf.Abs(sx-LOW_SERVE_X)+Mathf.Abs(tx-LOW_SERVE_X) < Mathf.Abs(sx-HIGH_SERVE_X)+Mathf.Abs(tx-HIGH_SERVE_X) ) {
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = LOW_SERVE_X-sx;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = tx-LOW_SERVE_X;
            detailMoveBufferIndex++;
          } else {
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = HIGH_SERVE_X-sx;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 1;
            detailMoveBuffer[detailMoveBufferIndex, 1] = ty-sy;
            detailMoveBufferIndex++;
            detailMoveBuffer[detailMoveBufferIndex, 0] = 0;
            detailMoveBuffer[detailMoveBufferIndex, 1] = tx-HIGH_SERVE_X;
            detailMoveBufferIndex++;
          }
        }
      }
    }
  }

  private void makeSurpriseAction(int index) {
    if( Guest_Sprite[index].exist ) {
      // The guest grows to 1.3 over 0.25 s. The second tween is delayed by 0.25 s, so the shrink
      // back to 1 starts when the grow ends.
      iTween.ScaleTo(Guest_Sprite[index].gameObject, iTween.Hash("scale",new Vector3(1.3f, 1.3f, 1f), "time", 0.25f, "easetype", iTween.EaseType.linear));
      iTween.ScaleTo(Guest_Sprite[index].gameObject, iTween.Hash("scale",new Vector3(1f, 1f, 1f), "time", 0.25f, "delay", 0.25f, "easetype", iTween.EaseType.linear));
    }

    // The sound plays even when the guest does not exist.
    Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundIyong);
  }

  private void makeNoiseProcess() {
    for( int seat=0 ; seat<MAX_SEAT ; seat++ ) {
      // A seated guest with a positive make_noise acts once its noiseStartTime has passed.
      // Resetting that time right away limits each guest to one burst per MAKE_NOISE_INTERVAL.
      if( Table[seat].exist && !Table[seat].empty && 0 < Guest_Sprite[Table[seat].guestObjectIndex].make_noise  && Guest_Sprite[Table[seat].guestObjectIndex].noiseStartTime < currentTime ) {
        Guest_Sprite[Table[seat].guestObjectIndex].noiseStartTime = currentTime + Game_Info.MAKE_NOISE_INTERVAL;
        Guest_Sprite[Table[seat].guestObjectIndex].PlaySpecialAction();

        // Two guest ids get an extra sound on top of the special action.
        if( Guest_Sprite[Table[seat].guestObjectIndex].guestId == 4 ) {
          Singleton<SoundManager>.Instance.Play(SoundId.HONGDAE);
        } else if( Guest_Sprite[Table[seat].guestObjectIndex].guestId == 14 ) {
          Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceRichGirlMSpecial);
        }

        bool makeVibration = false;
        // Seat 0 has no left neighbour. Each occupied neighbour without immun_noise loses health
        // equal to the noisy guest's make_noise and gets an angry bubble.
        if( 1 <= seat ) {
          int neighbourGuest = Table[seat-1].guestObjectIndex;
          if( Table[seat-1].exist && !Table[seat-1].empty && !Guest_Sprite[neighbourGuest].immun_noise ) {
            Guest_Sprite[neighbourGuest].AddHealth( -Guest_Sprite[Table[seat].guestObjectIndex].make_noise, true );
            makeEmoticon( seat-1, _Emoti_Type.ANGRY );
            makeVibration = true;

            // The surprise bounce plays only if the neighbour still has more than 3 health after
            // the hit.
            if( 3 < Guest_Sprite[neighbourGuest].health ) {
              makeSurpriseAction(neighbourGuest);
            }
          }
        }

        // The right neighbour is checked up to the last seat.
        if( seat < MAX_SEAT-1 ) {
          int neighbourGuest = Table[seat+1].guestObjectIndex;
          if( Table[seat+1].exist && !Table[seat+1].empty && !Guest_Sprite[neighbourGuest].immun_noise ) {
            Guest_Sprite[neighbourGuest].AddHealth( -Guest_Sprite[Table[seat].guestObjectIndex].make_noise, true );
            makeEmoticon( seat+1, _Emoti_Type.ANGRY );
            makeVibration = true;

            if( 3 < Guest_Sprite[neighbourGuest].health ) {
              makeSurpriseAction(neighbourGuest);
            }
          }
        }
        
        // The device vibrates at most once per noisy guest, even when both neighbours are hit.
        if (makeVibration)
          Singleton<SoundManager>.Instance.Vibrate();
      }
    }
  }

  private void makeWaveProcess() {
    for( int seat=0 ; seat<MAX_SEAT ; seat++ ) {
      // This follows the same timing and neighbour rules as makeNoiseProcess, but uses make_wave,
      // waveStartTime, MAKE_WAVE_INTERVAL and immun_wave.
      if( Table[seat].exist && !Table[seat].empty && 0 < Guest_Sprite[Table[seat].guestObjectIndex].make_wave && Guest_Sprite[Table[seat].guestObjectIndex].waveStartTime < currentTime ) {
        Guest_Sprite[Table[seat].guestObjectIndex].waveStartTime = currentTime + Game_Info.MAKE_WAVE_INTERVAL;
        Guest_Sprite[Table[seat].guestObjectIndex].PlaySpecialAction();
        if( Guest_Sprite[Table[seat].guestObjectIndex].guestId == 15 ) {
          Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceDrunkenManSpecial);
        }

        bool makeVibration = false;
        if( 1 <= seat ) {
          int neighbourGuest = Table[seat-1].guestObjectIndex;
          if( Table[seat-1].exist && !Table[seat-1].empty && !Guest_Sprite[neighbourGuest].immun_wave ) {
            Guest_Sprite[neighbourGuest].AddHealth( -Guest_Sprite[Table[seat].guestObjectIndex].make_wave, true );
            makeEmoticon( seat-1, _Emoti_Type.ANGRY );
            makeVibration = true;

            // The surprise bounce again needs more than 3 health left after the wave damage.
            if( 3 < Guest_Sprite[neighbourGuest].health ) {
              makeSurpriseAction(neighbourGuest);
            }
          }
        }

        // This uses the same neighbour range as the noise process.
        if( seat < MAX_SEAT-1 ) {
          int neighbourGuest = Table[seat+1].guestObjectIndex;
          if( Table[seat+1].exist && !Table[seat+1].empty && !Guest_Sprite[neighbourGuest].immun_wave ) {
            Guest_Sprite[neighbourGuest].AddHealth( -Guest_Sprite[Table[seat].guestObjectIndex].make_wave, true );
            makeEmoticon( seat+1, _Emoti_Type.ANGRY );
            makeVibration = true;

            if( 3 < Guest_Sprite[neighbourGuest].health ) {
              makeSurpriseAction(neighbourGuest);
            }
          }
        }
        
        // The device vibrates at most once per wave-making guest.
        if (makeVibration)
          Singleton<SoundManager>.Instance.Vibrate();
      }
    }
  }

  private void makeCleanTableProcess() {
    // The flags are indexed by seat number.
    bool[] noCleanEffect = new bool[MAX_SEAT];
    // The first pass marks each seat holding a smelly guest, plus the seat on each side of it. A
    // smelly guest at seat 2 marks seats 1, 2 and 3.
    for( int seat=0 ; seat<MAX_SEAT ; seat++ ) {
      if( Table[seat].exist && !Table[seat].empty && Guest_Sprite[Table[seat].guestObjectIndex].make_smell ) {
        noCleanEffect[seat] = true;
        if( 1 <= seat ) {
          noCleanEffect[seat-1] = true;
        }
        if( seat < MAX_SEAT-1 ) {
          noCleanEffect[seat+1] = true;
        }
      }
    }

    for( int seat=0 ; seat<MAX_SEAT ; seat++ ) {
      if( Table[seat].exist ) {
        if( !noCleanEffect[seat] ) {
          // Every existing table that was not marked is set back to the plain chair and desk look.
          // Marked tables keep whatever look they already have.
          SetTableColor(seat, CookingTaskForce.ColorType.B);
        }
      }
    }
  }

  private _Food_Type makeEasyRandomFood(_Food_Type random_food) {
    // NORMAL keeps the food as it is. EASY swaps only the three FRY_COM foods. Any other level
    // also swaps the three NOODLE_COM foods. No swap result is itself a swap source, so the checks
    // in a row never chain.
    if( gameStageLevel == _Stage_Level.NORMAL ) {
      return random_food;
    } else if( gameStageLevel == _Stage_Level.EASY ) {
      if( random_food == _Food_Type.FRY_COM_1 ) {
        random_food = _Food_Type.PPOKI;
      }
      if( random_food == _Food_Type.FRY_COM_2 ) {
        random_food = _Food_Type.FISH_CAKE;
      }
      if( random_food == _Food_Type.FRY_COM_3 ) {
        random_food = _Food_Type.POTBINGSU;
      }
      return random_food;
    }

    if( random_food == _Food_Type.FRY_COM_1 ) {
      random_food = _Food_Type.PPOKI;
    }
    if( random_food == _Food_Type.FRY_COM_2 ) {
      random_food = _Food_Type.FISH_CAKE;
    }
    if( random_food == _Food_Type.FRY_COM_3 ) {
      random_food = _Food_Type.POTBINGSU;
    }
    if( random_food == _Food_Type.NOODLE_COM_1 ) {
      random_food = _Food_Type.PPOKI;
    }
    if( random_food == _Food_Type.NOODLE_COM_2 ) {
      random_food = _Food_Type.FISH_CAKE;
    }
    if( random_food == _Food_Type.NOODLE_COM_3 ) {
      random_food = _Food_Type.POTBINGSU;
    }
    Debug.Log("EASY "+ random_food);
    return random_food;
  }

  private _Food_Type makeRandomFood(int food) {
    _Food_Type random_food = (_Food_Type)food;
    for( ; ; ) {
      // The index into randomTable is shared on the GameManager singleton and wraps at
      // MAX_GAME_RANDOM_INDEX. Entries that are zero are skipped.
      Singleton<GameManager>.Instance.game_random_index++;
      if( Singleton<GameManager>.Instance.game_random_index >= Game_Info.MAX_GAME_RANDOM_INDEX ) {
        Singleton<GameManager>.Instance.game_random_index = 0;
      }
      if( randomTable[Singleton<GameManager>.Instance.game_random_index] == 0 ) {
        continue;
      }

      // The food id is moved forward by the random index modulo MAX_EATABLE_FOOD (32). For
      // example, food 30 plus index 5 gives 3.
      random_food = (_Food_Type)(((int)random_food + Singleton<GameManager>.Instance.game_random_index)%(int)_Food_Type.MAX_EATABLE_FOOD);
      // A candidate is kept only if it has a food sprite, differs from the requested food, and is
      // on the list below.
      if( null != Food_Sprite[(int)random_food].food ) {
        if( random_food != (_Food_Type)food ) {
          if( random_food == _Food_Type.FRY_COM_1 || random_food == _Food_Type.FRY_COM_2 || random_food == _Food_Type.FRY_COM_3 || random_food == _Food_Type.NOODLE_COM_1 || random_food == _Food_Type.NOODLE_COM_2 || random_food == _Food_Type.NOODLE_COM_3 || random_food == _Food_Type.FRUIT_COM_1 || random_food == _Food_Type.FRUIT_COM_2 || random_food == _Food_Type.KIMBOB || random_food == _Food_Type.SOONDAE || random_food == _Food_Type.PPOKI || random_food == _Food_Type.FISH_CAKE || random_food == _Food_Type.RICE || random_food == _Food_Type.POTBINGSU || random_food == _Food_Type.ICECREAM || random_food == _Food_Type.COKE || random_food == _Food_Type.SPRITE || random_food == _Food_Type.HOTDOG_COM || random_food == _Food_Type.SKEWER_COM ) {
            // From EASY_STAGE on, the pick goes through makeEasyRandomFood. Before that, KIMBOB
            // becomes SOONDAE and the two FRUIT_COM foods become COKE and SPRITE.
            if( Game_Info.EASY_STAGE <= Singleton<GameManager>.Instance.game_stage ) {
              random_food = makeEasyRandomFood(random_food);
            } else {
              if( random_food == _Food_Type.KIMBOB ) {
                random_food = _Food_Type.SOONDAE;
              } else if( random_food == _Food_Type.FRUIT_COM_1 ) {
                random_food = _Food_Type.COKE;
              } else if( random_food == _Food_Type.FRUIT_COM_2 ) {
                random_food = _Food_Type.SPRITE;
              }
            }
            return random_food;
          }
        }
      }
    }
  }

  private bool MakeMagicFood( bool initMagicSauceTime ) {
    for( int i=0 ; i<MAX_HANDS ; i++ ) {
      // Hands are checked in order, and only the first one holding a food with a dish and no sauce
      // yet is changed. At most one hand gets sauce per call.
      if( Food_Sprite[(int)Serve_Sprite.food[FIRST_HAND+i]].haveDish && !Serve_Sprite.magicSauce[FIRST_HAND+i] ) {
        Serve_Sprite.magicSauce[FIRST_HAND+i] = true;

        // 빠른 매직빵빵 게이지 차지.
        if( initMagicSauceTime ) {
          // A manual use spends a ready sauce first. If none is ready, it spends the one-time
          // charge, but only when addFastMagicSause is 0, and then hides that charge's marker.
          if( Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].foodReady ) {
            Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].foodReady = false;
          } else if( addFastMagicSause == 0 && addOneTimeMagicSauce > 0 ) {
            addOneTimeMagicSauce = 0;

            Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].touchSprite.transform.FindChild("one_time_magic_sauce").gameObject.SetActive(false);
          }
        }

        AttachMagicSauceEffect(ref Serve_Sprite.gameObjectFood[i]);
        
        // The sound tells a manual use apart from an automatic one.
        if( initMagicSauceTime ) {
          Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundMagic);
        } else {
          Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundMagicAuto);
        }

        return true;
      }
    }

    // false means no hand qualified, and no sauce or charge was used.
    return false;
  }

  private void GuestEnergyHelp(float energyUp, bool isInLine) {
    if( isInLine ) { 
      // With isInLine set, only guests in the IN_LINE state are helped. Otherwise every existing
      // guest gets energyUp and the effect.
      for( int i=0 ; i<MAX_GUEST ; i++ ) {
        if( Guest_Sprite[i].exist ) {
          if( Guest_Sprite[i].state == CookingTaskForce.CTFGuest.States.IN_LINE ) {
            Guest_Sprite[i].AddHealth(energyUp, true);
            MakeIncreaseEnergyEffect(Guest_Sprite[i]);
          }
        }
      }
    } else {
      for( int i=0 ; i<MAX_GUEST ; i++ ) {
        if( Guest_Sprite[i].exist ) {
          Guest_Sprite[i].AddHealth(energyUp, true);
          MakeIncreaseEnergyEffect(Guest_Sprite[i]);
        }
      }
    }
    // The sound plays even if no guest was changed.
    Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundEnergyAutoUp);
  }
}
